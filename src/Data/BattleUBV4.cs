/*
 * Runs a timed battle in which committed shadow clones, light clones and selected pets fight an
 * ultimate being across tiers 1 to 5, and saves that state as a keyed base64 string.
 * UpdateDuration is driven with elapsed milliseconds: while the committed clone count is below
 * ClonesTarget it refills clones and holds the timer, and once the timer passes TotalDuration it
 * calls FightBattle one or more times. FightBattle calls Init for the tier's name, HP, attacks and
 * power, then CalculateStats for both sides' combat values, and simulates up to 50 turns.
 * Afterwards it pays out god power, moves up a tier, removes dead clones from the game's pools and
 * fights again if more battles are due. ChangeClones and ChangeLightClones keep Clones and
 * LightClones in step with the global clone pools in App.State.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Helper;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class BattleUBV4 : Serializer
    {
        /// <summary>
        /// Light clones assigned by hand; GetLightClones reads this only when the
        /// UBV4ManualLightClones setting is on, and the space dimension's total otherwise.
        /// </summary>
        public CDouble LightClones = 0;
        public bool AllBeaten;
        /// <summary>
        /// Shadow clones committed to the fight. Each battle overwrites it with the survivors, so
        /// it shrinks until UpdateDuration refills it.
        /// </summary>
        public CDouble Clones = 0;
        /// <summary>
        /// Static, so one flag is shared by every instance. UpdateDuration sets it while it is
        /// refilling clones toward ClonesTarget.
        /// </summary>
        public static bool RecoveringClones;
        /// <summary>
        /// Elapsed fight time in milliseconds. Zero means not fighting, and any positive value
        /// means IsFighting is true.
        /// </summary>
        public CDouble CurrentDuration = 0;
        public List <UBV4Pet> SelectedPets = new List<UBV4Pet>();
        /// <summary>
        /// Clamped to 1..5 on load; Init only configures those five tiers.
        /// </summary>
        public CDouble CurrentTier = 1;
        /// <summary>
        /// Carried across battles and saved, so damage adds up over several fights until the tier
        /// dies.
        /// </summary>
        public CDouble UBHPLeft = 0;
        /// <summary>
        /// Grows by the tier number on each win, so beating tiers 1 to 5 once adds 15.
        /// </summary>
        public CDouble Points = 0;
        /// <summary>
        /// Clone count from before the last battle, capped to leave 90 idle clones. UpdateDuration
        /// refills up to this before the timer moves again.
        /// </summary>
        public CDouble ClonesTarget = 0;

        public string UBName = "Planet Eater V4";
        /// <summary>
        /// Default value only; Init replaces it with the current tier's HP.
        /// </summary>
        public CDouble UBMaxHp = 10000000000;
        public CDouble UBHPPercentLeft = 1;
        public CDouble CurrentPowerPercent = 100;
        public string Attack1Name = "";
        public string Attack2Name = "";
        public string Attack3Name = "";

        /// <summary>
        /// Battle logs, newest first, since FightBattle inserts at index 0.
        /// </summary>
        public List<StringBuilder> Results = new List<StringBuilder>();

        /// <summary>
        /// Derived values follow. CalculateStats rewrites all of them before each battle, and
        /// DefensePierce is reset first because it is summed.
        /// </summary>
        private CDouble LightClonePower = 0;
        private CDouble MaxHP = 0;
        private CDouble Defense = 0;
        private CDouble HealMulti = 0;
        private CDouble HealPower = 0;
        private CDouble DefensePierce = 0;
        private CDouble MeleeAttack = 0;
        private CDouble MagicAttack = 0;
        private CDouble DamageReduction = 0;
        private CDouble UbAttack = 0;
        private CDouble UbDefense = 0;
        private CDouble UbShield = 0;
        /// <summary>
        /// HP per shadow clone. FightBattle divides by it to turn HP lost or healed into clone
        /// counts.
        /// </summary>
        private CDouble HpMultiplier = 1;
        public string StatsText = "";

        public BattleUBV4()
        {

        }

        public BattleUBV4(string base64String)
        {
            Deserialize(base64String);
        }

        /// <summary>
        /// Writes the persistent fields under single-letter keys "a" to "i". Deserialize reads the
        /// same keys, so a key must stay with its field in both methods.
        /// </summary>
        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();

            Conv.AppendValue(builder, "a", LightClones.Serialize());
            Conv.AppendValue(builder, "b", Clones.Serialize());
            Conv.AppendValue(builder, "c", CurrentDuration.Serialize());

            Conv.AppendList(builder, SelectedPets, "d");

            Conv.AppendValue(builder, "e", CurrentTier.Serialize());
            Conv.AppendValue(builder, "f", UBHPLeft.Serialize());
            Conv.AppendValue(builder, "g", Points.Serialize());
            Conv.AppendValue(builder, "h", ClonesTarget.Serialize());
            Conv.AppendValue(builder, "i", AllBeaten);

            return Conv.ToBase64(builder.ToString(), "BattleUBV4");
        }

        public void Deserialize(string base64String)
        {
            // An empty input is logged but not rejected; the reads below still run.
            if (string.IsNullOrEmpty(base64String))
                Log.Error("BattleUBV4.Deserialize with empty value!");

            var parts = Conv.StringPartsFromBase64(base64String, "BattleUBV4");

            LightClones = Conv.getCDoubleFromParts(parts, "a");
            Clones = Conv.getCDoubleFromParts(parts, "b");
            CurrentDuration = Conv.getCDoubleFromParts(parts, "c");

            // The pet list stored under "d" is split on '&', and empty pieces are skipped. The
            // pets are appended to SelectedPets.
            var newPets = Conv.getStringFromParts(parts, "d").Split('&');

            foreach (var petString in newPets)
            {
                if (!string.IsNullOrEmpty(petString))
                    SelectedPets.Add(new UBV4Pet(petString));
            }

            CurrentTier = Conv.getCDoubleFromParts(parts, "e").MinMax(1, 5);
            UBHPLeft = Conv.getCDoubleFromParts(parts, "f");
            Points = Conv.getCDoubleFromParts(parts, "g");
            ClonesTarget = Conv.getCDoubleFromParts(parts, "h");
            AllBeaten = Conv.getBoolFromParts(parts, "i");
        }

        /// <summary>
        /// Fight length in milliseconds: 15 minutes, minus the fight time reduction, minus finished
        /// UBV4 challenges capped at 5. Example: reduction 2 and 7 challenges finished give 15 - 2
        /// - 5 = 8 minutes = 480000 ms. With no App.State it is 900000 ms.
        /// </summary>
        public long TotalDuration
        {
            get
            {
                var duration = 15;

                if (App.State != null)
                {
                    var finished = App.State.Statistic.UBV4ChallengesFinished;

                    if (finished > 5)
                        finished = 5;

                    duration = 15 - App.State.Ext.UBV4FightTimeReduction.ToInt() - finished.ToInt();
                }

                return 60 * 1000 * duration;
            }
        }

        public string Description()
        {
            // The replacement turns "Planet Eater V4" into "Planet Eater V2". The health
            // percentage is UBHPLeft / UBMaxHp scaled to 100.
            var text = "Stepbrother of " + UBName.Replace("4", "2") + " and V3. Originally it was weaker than V2" +
                       " but after you defeated it, it sacrificed V3 to gain great power. Now it is much stronger than" +
                       $" V2. \nHowever, the great power won't last forever and it becomes weaker the more" +
                       $" Ultimate beings of the same tier you defeat in this rebirth. \nHealth: {UBHPLeft.GuiText} / {UBMaxHp.GuiText} ({(100 * UBHPLeft / UBMaxHp).ToGuiText(false, 2)}%)\nCurrent Power: {CurrentPowerPercent.ToGuiText(false, 2)}%.\n";

            // Shows the recovery notice while UpdateDuration is still refilling clones. The battle
            // timer does not advance during this phase.
            if (Clones < ClonesTarget)
            {
                text += $"\nWaiting until Shadow Clones are recovered. Target: {ClonesTarget.GuiText}"+
                        $"\nBattle won't continue before that. If you want to fight with the current number, please cancel and restart the fight.";
            }

            return text;
        }


        /// <summary>
        /// Must run before CalculateStats, which reads UBMaxHp and CurrentPowerPercent from here.
        /// FightBattle calls it at the start, after a tier change and at the end.
        /// </summary>
        public void Init(GameState state)
        {

            // Each selected pet is bound to the game state before its dungeon stats are read in
            // CalculateStats.
            foreach (var pet in SelectedPets)
            {
                pet.Init(state);
            }

            if (CurrentTier == 1)
            {
                UBMaxHp = 1000000000;
                UBName = "Planet Eater V4";
                Attack1Name = "took a huge bite";
                Attack2Name = "punched with an unbelievably powerful punch";
                Attack3Name = "used his biggest hunger attack";
            }
            else if (CurrentTier == 2)
            {
                UBMaxHp = 2500000000;
                UBName = "Godly Tribunal V4";
                Attack1Name = "snapped his finger to summon his judgement beam";
                Attack2Name = "fired his mighty energy wave";
                Attack3Name = "used dimension slash";
            }
            else if (CurrentTier == 3)
            {
                UBMaxHp = 5000000000;
                UBName = "Living Sun V4";
                Attack1Name = "threw his mega burning fist";
                Attack2Name = "punched with his hyper high degree blue flaming fist";
                Attack3Name = "created a sun, threw it into the masses";
            }
            else if (CurrentTier == 4)
            {
                UBMaxHp = 7500000000;
                UBName = "God Above All V4";
                Attack1Name = "used an godly wave";
                Attack2Name = "pointed his finger towards your clones";
                Attack3Name = "used Armageddon";
            }
            else if (CurrentTier == 5)
            {
                UBMaxHp = 15000000000;
                UBName = "ITRTG V4";
                Attack1Name = "played an idle game";
                Attack2Name = "was lazy and idled a bit";
                Attack3Name = "used his admin power";
            }

            // A defeated tier below 5 gets full HP again. At tier 5 zero HP is kept, which
            // together with AllBeaten marks the end.
            if (UBHPLeft <= 0 && CurrentTier < 5)
                UBHPLeft = UBMaxHp;

            UBHPPercentLeft = UBHPLeft / UBMaxHp;
            SetCurrentPower(state);
        }

        public CDouble GetLightClones(GameState state)
        {
            if (state.GameSettings.UBV4ManualLightClones)
                return LightClones;

            return state.SpaceDim.LightClones;
        }

        /// <summary>
        /// Power falls as this tier's ultimate being is defeated more often. Example: tier 2 beaten
        /// 3 times gives ub = 20 * 2 * 3 = 120, so power = 100 / 220 * 100 ≈ 45.45%. If the
        /// HomePlanet list has no entry for the tier, the old value is kept.
        /// </summary>
        public void SetCurrentPower(GameState state)
        {
            if (state.HomePlanet.UltimateBeings.Count > CurrentTier.ToInt() - 1)
            {
                var ub = 20 * CurrentTier * state.HomePlanet.UltimateBeings[CurrentTier.ToInt() - 1].TimesDefeated;

                if (state.Statistic.Challenge == ChallengeType.UBV4C)
                {
                    // Inside the UBV4C challenge the weakening is scaled by 0.8 - 0.2 per finished
                    // challenge. From 4 finished on it is zero or below and is clamped to 0, and
                    // it is always 0 once UCC has started.
                    ub *= 0.8 - state.Statistic.UBV4ChallengesFinished * 0.2;

                    if (ub < 0 || state.Statistic.HasStartedUCC)
                        ub = 0;
                }
                CurrentPowerPercent = 100d / (100 + ub) * 100;
            }
        }

        /// <summary>
        /// Every check runs and any failure clears the flag, so the result is true only when all
        /// five requirements are met.
        /// </summary>
        public bool IsUnlocked(GameState state)
        {
            var unlocked = true;

            if (state.SpaceDim.Elements[9].TotalLevel < 50)
                unlocked = false;

            var bh = state.AllMights.FirstOrDefault(x => x.TypeEnum == Might.MightType.black_hole);
            if (bh == null || bh.TotalLevel(state) < 100)
                unlocked = false;

            if (state.SpaceDim.LightClones < 20000)
                unlocked = false;

            if (state.Clones.MaxShadowClones < 10000000)
                unlocked = false;

            if (!state.HomePlanet.UltimateBeingsV2.Last().IsDefeated)
                unlocked = false;

            return unlocked;
        }


        /// <summary>
        /// Returns the god power earned by any battles fought this call, and 0 otherwise.
        /// </summary>
        public CDouble UpdateDuration(GameState state, CDouble ms)
        {
            if (CurrentDuration > 0)
            {
                // Both counts are rounded before the comparison, so a fractional leftover does not
                // keep the recovery branch running.
                ClonesTarget.Round();
                Clones.Round();

                if (ClonesTarget > 0 && Clones < ClonesTarget)
                {
                    RecoveringClones = true;
                    // Turns on shadow clone creation so the pool can grow back. The clones taken
                    // are limited to what is available and what is still missing.
                    state.GameSettings.CreateShadowClonesIfNotMax = true;
                    var avail = state.GetAvailableClones(false);
                    var count = ClonesTarget - Clones;

                    if (avail > count)
                        avail = count;

                    ChangeClones(avail);
                }
                else
                {
                    RecoveringClones = false;
                    CurrentDuration += ms;

                    if (CurrentDuration > TotalDuration)
                    {
                        // multi fights!
                        var count = (CurrentDuration / TotalDuration).Floored;

                        if (count > state.GameSettings.UBV4AutoStop - CurrentTier + 1)
                            count = state.GameSettings.UBV4AutoStop - CurrentTier + 1; // stops fighting at UBV4AutoStop + 1

                        if (state.GameSettings.UBV4AutoProgress)
                            CurrentDuration -= TotalDuration * count;

                        else
                        {
                            CurrentDuration = 0;
                            count = 1;
                        }

                        return FightBattle(state, count);
                    }
                }
            }
            else
            {
                RecoveringClones = false;
            }

            return 0;
        }

        /// <summary>
        /// Raises the timer to 1 so IsFighting becomes true. Time already elapsed is kept.
        /// </summary>
        public void StartFighting()
        {
            if (CurrentDuration <= 1)
                CurrentDuration = 1;
        }

        public void CancelFighting()
        {
            CurrentDuration = 0;
        }


        /// <summary>
        /// Light clones count with diminishing returns. Each later branch replaces the earlier
        /// result, and the pieces meet at the breakpoints: 300000 clones give 100000 from both
        /// formulas, 800000 give 150000. Example: 400000 clones → 100000 + 100000 / 10 = 110000.
        /// </summary>
        public CDouble GetLightClonePower(GameState state)
        {
            var Anz = GetLightClones(state);

            var power = Anz;

            if (Anz > 50000)
            {
                power = 50000 + (Anz - 50000) / 5;
            }
            if (Anz > 300000)
            {
                power = 100000 + (Anz - 300000) / 10;
            }
            if (Anz > 800000)
            {
                power = 150000 + (Anz - 800000) / 25;
            }

            return power;
        }


        public bool IsFighting => CurrentDuration > 0;
        public CDouble TimeUntilFight => TotalDuration - CurrentDuration;

        /// <summary>
        /// Sums pet stats into role groups by slot index and turns them into the player's combat
        /// values and the being's attack, defense and shield. It also builds StatsText.
        /// </summary>
        public void CalculateStats(GameState state)
        {
            var assHP = new UBV4BattlePet();
            var assAtt = new UBV4BattlePet();
            var sup = new UBV4BattlePet();
            var mage = new UBV4BattlePet();
            var defender = new UBV4BattlePet();

            CDouble speed = 0;
            CDouble elements = 0;
            CDouble hp = 0;

            DefensePierce = 0;

            foreach (var pet in SelectedPets)
            {
                speed += pet.Pet.Dungeon.Speed;
                hp += pet.Pet.Dungeon.MaxHP;
                elements += pet.Pet.Dungeon.Fire + pet.Pet.Dungeon.Water + pet.Pet.Dungeon.Earth + pet.Pet.Dungeon.Wind;

                // Index groups: 0-2 feed assHP, 3-5 assAtt, 9-11 sup, 12-14 mage, and every other
                // index, including 6-8 and 15 and up, feeds defender.
                if (pet.Index < 3)
                {
                    assHP.ClassLevel += pet.Pet.Dungeon.Class.Level;
                    assHP.HP += pet.Pet.Dungeon.MaxHP;
                    assHP.Attack += pet.Pet.Dungeon.Attack;
                    assHP.Def += pet.Pet.Dungeon.Defense;
                    assHP.Speed += pet.Pet.Dungeon.Speed;
                }
                else if (pet.Index < 6)
                {
                    assAtt.ClassLevel += pet.Pet.Dungeon.Class.Level;
                    assAtt.HP += pet.Pet.Dungeon.MaxHP;
                    assAtt.Attack += pet.Pet.Dungeon.Attack;
                    assAtt.Def += pet.Pet.Dungeon.Defense;
                    assAtt.Speed += pet.Pet.Dungeon.Speed;
                }
                else if (pet.Index > 8 && pet.Index < 12)
                {
                    sup.ClassLevel += pet.Pet.Dungeon.Class.Level;
                    sup.HP += pet.Pet.Dungeon.MaxHP;
                    sup.Attack += pet.Pet.Dungeon.Attack;
                    sup.Def += pet.Pet.Dungeon.Defense;
                    sup.Speed += pet.Pet.Dungeon.Speed;
                }
                else if (pet.Index > 11 && pet.Index < 15)
                    {
                    mage.ClassLevel += pet.Pet.Dungeon.Class.Level;
                    mage.HP += pet.Pet.Dungeon.MaxHP;
                    mage.Attack += pet.Pet.Dungeon.Attack;
                    mage.Def += pet.Pet.Dungeon.Defense;
                    mage.Speed += pet.Pet.Dungeon.Speed;
                }
                else
                {
                    defender.ClassLevel += pet.Pet.Dungeon.Class.Level;
                    defender.HP += pet.Pet.Dungeon.MaxHP;
                    defender.Attack += pet.Pet.Dungeon.Attack;
                    defender.Def += pet.Pet.Dungeon.Defense;
                    defender.Speed += pet.Pet.Dungeon.Speed;
                }
                // Each pet with one of the three knife weapons adds its special effect boost, as a
                // percentage, to defense pierce.
                if (pet.Pet.Dungeon.Weapon.Type == Dungeons.Equips.BurstingKnives ||
                    pet.Pet.Dungeon.Weapon.Type == Dungeons.Equips.ThunderingKnives ||
                    pet.Pet.Dungeon.Weapon.Type == Dungeons.Equips.ExplodingKnives)
                {
                    DefensePierce += pet.Pet.Dungeon.Weapon.SpecialEffectBoost;
                }
            }

            // calculated stuff

            LightClonePower = GetLightClonePower(state);

            // Example: a might level of 100 gives mult 2. With total pet HP 100000, hp^0.4 = 100,
            // so the multiplier is 2 * 170 / 100 = 3.4, clamped to 1..100.
            var mult = (100 + state.AllMights[0].TotalLevel(state)) / 100; // Physical
            HpMultiplier = (mult * (70 + Math.Pow(hp.Double, 0.4)) / 100).MinMax(1, 100); // 1-100x Hp multiplier

            // Player HP is the clone count times the multiplier, so FightBattle can convert HP
            // back to clones with the same factor.
            MaxHP = Clones * HpMultiplier;

            // Defense
            Defense = (assHP.Def + defender.Def / 10) * LightClonePower;

            // Heal
            var regen = state.AllMights.First(x => x.TypeEnum == Might.MightType.mystic_regen).TotalLevel(state);

            // Example: regen level 500 gives (100 + 50) / 100 = 1.5.
            HealMulti = (100 + regen / 10) / 100;
            HealPower = (sup.Attack + defender.Attack / 10) * HealMulti * LightClonePower / 2;

            // Attack
            MeleeAttack = (assAtt.Attack + defender.Attack / 10) * LightClonePower * 0.75;
            // Magic is scaled by (70 + elements^0.4) / 100. Element sums near 7.7 million give
            // about 5000^... roughly 570, so about a 6.4x factor. Small element totals can push it
            // below 1x.
            MagicAttack = (mage.Attack + defender.Attack / 10) * LightClonePower * (70 + Math.Pow(elements.Double, 0.4)) / 100;

            // Bonus
            DamageReduction = (sup.ClassLevel / 3).MinMax(0, 50);
            // Pierce totals the knife boosts, a twelfth of the defender class level and a speed
            // bonus. Speed 100000 gives 100 - 30 = 70, which is clamped to 60.
            DefensePierce = DefensePierce + defender.ClassLevel / 12;
            DefensePierce += (CDouble) (Math.Pow(speed.Double, 0.4) - 30).MinMax(0, 60);

            // CurrentPowerPercent is on a 0..100 scale. Tier 1 at 100% gives attack 1e9 * 100 /
            // 250 = 4e8, defense 2.5e8 and a shield of 1.2e9.
            UbAttack = UBMaxHp * CurrentPowerPercent / 250;
            UbDefense = UBMaxHp * CurrentPowerPercent / 400;
            UbShield = UbAttack * 3;

            var oldDesc = new StringBuilder();

            oldDesc.Append("Light Clone Power: ").Append(LightClonePower.GuiText);
            oldDesc.Append("\nHp: " + MaxHP.GuiText);
            oldDesc.Append("\nDefense: " + Defense.GuiText);
            oldDesc.Append("\nMelee Attack: " + MeleeAttack.GuiText);
            oldDesc.Append("\nMagic Attack: " + MagicAttack.GuiText);
            oldDesc.Append("\nHeal Power: " + HealPower.GuiText);
            oldDesc.Append("\nDamage Reduction: " + DamageReduction.GuiText + "%");
            oldDesc.Append("\nDamage Pierce: " + DefensePierce.ToGuiText(false, 2) + "%");


            oldDesc.Append("\n\n" + UBName).Append(" (").Append(CurrentPowerPercent.ToGuiText(false, 2)).Append("% power)")
                .Append("\nHP: " + UBHPLeft.GuiText);
            oldDesc.Append("\nShield: " + UbShield.GuiText);
            oldDesc.Append("\nAttack: " + UbAttack.GuiText);
            oldDesc.Append("\nDefense: " + UbDefense.GuiText);

            oldDesc.Append("\n\nCalculation of your stats:");

            oldDesc.Append("\nHp: ")
                .Append("Shadow Clones * (100 + Physical HP+ Might level) / 100 * (70 + hp of all pets^0.4) / 100 (capped at 100x your clones)");

            oldDesc.Append("\nDefense: ")
                .Append("(defense of defenders + defense of others / 10) * LC Power");

            oldDesc.Append("\nMelee Attack: ")
                .Append("(attack of assassins + attack of others / 10) * LC Power * 0.75");

            oldDesc.Append("\nMagic Attack: ")
                .Append("(attack of mages + attack of others / 10) * LC Power * (70 + combined elemental stats of all pets^0.4) / 100");

            oldDesc.Append("\nHeal Power: ")
                .Append("(attack of supporters + attack of others / 10) * (100 + Mystic Regen+ Might level / 10) / 100 * LC Power / 2");

            oldDesc.Append("\nDamage Reduction: ")
                .Append("class level of supporters / 3");

            oldDesc.Append("\nDamage Pierce: ").Append("total bonus of all equipped thundering + bursting knives + class level of others / 12 + speed of all pets^0.4 - 30");

            StatsText = oldDesc.ToString();
        }


        /// <summary>
        /// Simulates one battle and then, if count is above 1, the rest recursively with the
        /// surviving clones. It returns the total god power gained. Nothing happens after all tiers
        /// are beaten or with fewer than 10 million committed clones.
        /// </summary>
        public CDouble FightBattle(GameState state, CDouble count)
        {
            if (AllBeaten)
                return 0;

            if (Clones < 10000000)
                return 0;

            // Init must come before CalculateStats, because the being's attack, defense and shield
            // come from the HP and power that Init sets.
            Init(state);

            var text = new StringBuilder();
            CalculateStats(state);

            CDouble assaultClones = Clones;
            CDouble assaultHP = MaxHP;

            CDouble tempSpAttack = 0;
            CDouble tempAssAttack = 0;

            CDouble tempAbsorb = 0;

            int tempTurnNr = 0;

            var time = "Time: " + DateTime.Now.ToString().Replace(".", "-").Replace("/", "-");
            text.Append(time).Append("\n");

            text.Append("Your " + GetLightClones(state).GuiText + " Light Clones, ").Append(Clones.GuiText).Append(" Shadow Clones");

            text.Append("\n\nHp: " + assaultHP.GuiText);
            text.Append("\nDefense: " + Defense.GuiText);
            text.Append("\nMelee Attack: " + MeleeAttack.GuiText);
            text.Append("\nMagic Attack: " + MagicAttack.GuiText);
            text.Append("\nHeal Power: " + HealPower.GuiText);
            text.Append("\nDamage Reduction: " + DamageReduction.GuiText + "%");
            text.Append("\nDamage Pierce: " + DefensePierce.ToGuiText(false, 2) + "%");

            text.Append("\n\nvs\n\n" + UBName).Append(" (").Append(CurrentPowerPercent.ToGuiText(false, 2)).Append("% power)")
                .Append("\n\nHP: " + UBHPLeft.GuiText);
            text.Append("\nAttack: " + UbAttack.GuiText);
            text.Append("\nDefense: " + UbDefense.GuiText);

            text.Append("\n\n");

            var results = new StringBuilder();
            results.Append(UBName + " created a shield which negates " + UbShield.GuiText + " damage.\n\n");

            for (var i = 0; i < 50; i++)
            {
                results.Append("Turn " + (i + 1) + " (" + UBName + " HP left: " + UBHPLeft.GuiText + ", Shadow Clones left: " + assaultClones.GuiText + "):\n");
                // Damage the being deals each turn: what is left of its attack after player
                // defense, plus a random 0.9-1.1 share of 10% of attack per tier. Damage Reduction
                // % is then taken off.
                var ubDmg = (((UbAttack - Defense).MinMax(0, UbAttack) + UbAttack * 0.1 * CurrentTier * UnityEngine.Random.Range(0.9f, 1.1f)) * (100 - (CDouble)DamageReduction) / 100);

                // The integer Range excludes 100. Values 0-49 (50%) use the base attack, 50-79
                // (30%) deal 1.2x and 80-99 (20%) deal 1.5x.
                var attackNr = UnityEngine.Random.Range(0, 100);

                if (attackNr < 50)
                    attackNr = 1;
                else if (attackNr < 80)
                    attackNr = 2;
                else
                    attackNr = 3;

                var attackName = Attack1Name;

                if (attackNr == 2)
                {
                    ubDmg *= 1.2;
                    attackName = Attack2Name;
                }

                else if (attackNr == 3)
                {
                    ubDmg *= 1.5;
                    attackName = Attack3Name;
                }

                assaultHP -= ubDmg;
                // Damage is turned into clones through HpMultiplier, and the remaining clones are
                // recalculated from the remaining HP.
                var lostClones = ubDmg / HpMultiplier;
                assaultClones = assaultHP / HpMultiplier;

                results.Append(UBName + " " + attackName + " and killed " + lostClones.GuiText + " Shadow Clones.\n");

                var mult = state.SpaceDim.MultiUBV4Damage;

                // While the shield stands, only magic hits it, and no defense applies. Damage
                // beyond what breaks the shield does not carry over to HP.
                if (UbShield > 0)
                {
                    var damage = MagicAttack * UnityEngine.Random.Range(0.9f, 1.1f) * mult;
                    tempAbsorb += damage;
                    UbShield -= damage;

                    results.Append("Your mages cast an attack spell of all elements and damaged the shield by " + damage.GuiText + ".\n");

                    if (UbShield <= 0)
                        results.Append("The shield is destroyed! Now your assassins can also damage " + UBName + ".\n");
                }
                else
                {
                    // Once the shield is gone, both attacks are reduced by the being's defense and
                    // clamped at zero. The pierce part is a share of melee that ignores defense.
                    var spDamage = (MagicAttack - UbDefense).MinMax(0, MagicAttack) * UnityEngine.Random.Range(0.9f, 1.1f) * mult;
                    var assDamage = (MeleeAttack - UbDefense).MinMax(0, MeleeAttack) * UnityEngine.Random.Range(0.9f, 1.1f) * mult;
                    var assExtraDamage = (MeleeAttack * DefensePierce / 100) * UnityEngine.Random.Range(0.9f, 1.1f) * mult;

                    tempAssAttack += assDamage + assExtraDamage;
                    tempSpAttack += spDamage;

                    UBHPLeft -= spDamage;
                    results.Append("Your mages cast an elemental storm and did " + spDamage.GuiText + " damage.\n");

                    if (UBHPLeft <= 0)
                        results.Append(UBName + " died!\n");
                    else
                    {
                        results.Append("Your assassins attacked and did " + assDamage.GuiText + " and an extra " + assExtraDamage.GuiText + " piercing damage.\n");
                        UBHPLeft -= (assDamage + assExtraDamage);
                        if (UBHPLeft <= 0)
                            results.Append(UBName + " died!\n");
                    }
                }

                tempTurnNr = i + 1;

                // The player losing ends the turn before healing, so nothing is healed back.
                if (assaultHP <= 0)
                    break;

                var healHp = HealPower;

                // Healing cannot raise HP above MaxHP.
                if (healHp > MaxHP - assaultHP)
                    healHp = MaxHP - assaultHP;

                assaultHP += healHp;
                var healClones = healHp / HpMultiplier;

                assaultClones = assaultHP / HpMultiplier;

                results.Append("Your supporters healed " + healHp.GuiText + " damage (" + healClones.GuiText + " Shadow Clones).\n");
                results.Append("\n");

                // This check comes after the heal, so a turn that kills the being still heals the
                // player.
                if (UBHPLeft <= 0)
                    break;
            }

            UBHPPercentLeft = UBHPLeft / UBMaxHp;

            CDouble points = 0;

            text.Append(results.ToString());
            text.Append("\nThe fight ended in turn " + tempTurnNr + "\nYour mages did a total damage of: " + tempSpAttack.GuiText + " (+ " + tempAbsorb.GuiText + " damage against the shield)\nYour assassins did a total damage of: " + tempAssAttack.GuiText + "\n\n");

            if (UBHPLeft <= 0)
            {
                Points += CurrentTier;

                // Each win pays the tier times 20 god power. Example: tier 3 pays 60, and 3
                // growing-purchase god power, halved once the purchase timer passes its threshold.
                points = CurrentTier * 20;
                state.HomePlanet.TotalGainedGodPower += points;

                state.PremiumBoni.GodPower += points.ToInt();
                state.Statistic.GPHour += points;

                var gpGrowth = points / 20d;

                if (App.State.Statistic.GrowingPurchaseTimer > 2592000000)
                    gpGrowth = gpGrowth / 2;

                App.State.Statistic.GrowingPurchaseGodPower += gpGrowth;

                var growth = CurrentTier * 2;

                // Below tier 5 the next tier is loaded at full HP. At tier 5 only the
                // fastest-defeat time is recorded, when none is set yet or this one is faster.
                if (CurrentTier < 5)
                {
                    CurrentTier += 1;
                    Init(state);
                    UBHPLeft = UBMaxHp;
                }
                else
                {
                    if (state.Statistic.FastestITRTGV4Defeat == 0 || state.Statistic.FastestITRTGV4Defeat > state.Statistic.TimePlayedSinceRebirth)
                    {
                        state.Statistic.FastestITRTGV4Defeat = state.Statistic.TimePlayedSinceRebirth;
                        Leaderboards.SubmitStat(LeaderBoardType.FastestTimeITRTGV4, state.Statistic.FastestITRTGV4Defeat.ToInt());
                        App.SubmitKongBadgeStats();
                    }
                }


                text.Append("\nYou won!\nYou received " + points + " god power.");


                // The first win unlocks the BHC pet. Later wins add tier * 2 * 3 base growth, for
                // example 18 at tier 3.
                var shadowClones = state.Ext.AllPets.First(X => X.TypeEnum == PetType.BHC);
                if (!shadowClones.IsUnlocked)
                    shadowClones.Unlock();

                else
                {
                    growth *= 3;
                    shadowClones.AddBaseGrowth(growth);
                    text.Append("\n" + shadowClones.Name + " received " + growth.GuiText + " growth!");
                }
            }
            else if (assaultHP <= 0)
                text.Append("\nYou lost!");
            else
                text.Append("\nStalemate. Both parties retreat and prepare for the next battle.");

            // The pre-battle count becomes the refill target, and survivors are recomputed from
            // the remaining HP. A loss leaves 0.
            ClonesTarget = Clones;
            Clones = 0;

            if (assaultHP > 0)
                Clones = assaultHP / HpMultiplier;

            // Both counts are capped at MaxShadowClones - 90, so the loss is taken from capped
            // numbers. Example: 20M before and 15M after with a 30M maximum removes 5M clones from
            // the pools and statistics.
            if (Clones > state.Clones.MaxShadowClones - 90)
                Clones = state.Clones.MaxShadowClones - 90; // keeps 90 idle ones

            if (ClonesTarget > state.Clones.MaxShadowClones - 90)
                ClonesTarget = state.Clones.MaxShadowClones - 90; // keeps 90 idle ones

            var lostClonesCount = ClonesTarget - Clones;

            state.Clones.RemoveUsedShadowClones(lostClonesCount);
            state.Clones.Count -= lostClonesCount;
            state.Clones.TotalClonesKilled += lostClonesCount;
            state.Statistic.TotalShadowClonesDied += lostClonesCount;

            Results.Insert(0, text);

            // The final tier's defeat releases all surviving clones to the idle pool. It stops
            // further battles even if count was above 1.
            if (CurrentTier >= 5 && UBHPLeft <= 0)
            {
                // don't confuse assa and ass. assaXXX is assault (shadow clones) and assXXX is assassin (pets)
                ClonesTarget = 0;
                ChangeClones(Clones * -1);

                AllBeaten = true;
                return points;
            }

            // Extra battles run right away with the survivors and no refill. If they fall under 10
            // million, the recursive call returns 0.
            if (count > 1)
            {
                points += FightBattle(state, count - 1);
            }
            else if (state.GameSettings.UBV4AutoProgress && (CDouble)state.GameSettings.UBV4AutoStop >= CurrentTier)
                StartFighting();
            else
                CancelFighting();

            // Refreshes tier data and power, which may have changed after a tier advance in this
            // or a nested battle.
            Init(state);
            return points;
        }

        /// <summary>
        /// Commits clones for a positive count and releases them for a negative one. Example: with
        /// Clones 100, a count of -150 is clamped to -100. A positive count is capped at what the
        /// game has available.
        /// </summary>
        public void ChangeClones(CDouble count)
        {
            if (count > 0)
            {
                var available = App.State.GetAvailableClones(false);

                count = count.MinMax(0, available);
                App.State.Clones.UseShadowClones(count);
            }
            else
            {
                count = count.MinMax(Clones * -1, 0);
                App.State.Clones.RemoveUsedShadowClones(count * -1);
            }

            Clones += count;
            Clones.Round();
        }

        /// <summary>
        /// A positive count is capped at idle clones and a negative one at those already assigned.
        /// Idle clones are recalculated afterwards, so the space dimension sees the change.
        /// </summary>
        public void ChangeLightClones(CDouble count)
        {
            if (count > 0)
            {
                var available = App.State.SpaceDim.IdleClones;

                count = count.MinMax(0, available);
            }
            else
            {
                count = count.MinMax(LightClones * -1, 0);
            }

            LightClones += count;
            LightClones.Round();
            App.State.SpaceDim.SetIdleClones(App.State);
        }
    }
}
