/*
 * Holds the data model of the vampire-defence minigame. Creature stands for the player's pets in
 * rooms, for the vampire in the boss room and for the enemies that walk in from the right. Trap is
 * a room's trap or boost, and Room ties one board cell to at most one of each. A Creature's
 * maximum HP, attack, attack delay and upgrade cost are worked out on every read from its Level,
 * its Base values and the status fields the game loop writes, so any change shows on the next
 * read. TakeDamage and Heal change CurrentHP and set the floating text that both Draw methods
 * show.
 */
using System;
using Assets.Scripts.Helper;
using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public partial class AreaDefendVampire : GuiBase
    {
        /// <summary>
        /// One unit on the board. The same type serves placed pets, the vampire and the enemies.
        /// marginLeft, marginTop, width and height are layout coordinates that are passed through
        /// the Width and Height helpers when drawn. Walking changes the margins directly.
        /// </summary>
        public class Creature
        {
            public float marginLeft;
            public float marginTop;
            public float width;
            public float height;
            /// <summary>
            /// Selects the text in Description and the extra effect the game loop applies after
            /// this pet's melee hit. None leaves a plain attacker.
            /// </summary>
            public CreatureSpecial Special;
            /// <summary>
            /// Direction that Move steps in. The default, none, leaves the creature in place.
            /// </summary>
            public Movement CurrentMovement;
            /// <summary>
            /// Only Player changes anything in this class: Check gives an element of that type a
            /// narrower hit box.
            /// </summary>
            public Type Type;

            /// <summary>
            /// Example: Level 3 with BaseMaxHp 35 gives 105. Raising Level raises the cap without
            /// touching CurrentHP, which is why an upgrade calls Heal afterwards.
            /// </summary>
            public CDouble MaxHp => Level * BaseMaxHp;
            public CDouble AttackPower => CalculateAttack();
            public CDouble AttackInverval => CalculateInverval();
            /// <summary>
            /// Grows linearly with the level: a level-2 pet with BaseCost 15 costs 30 points to
            /// raise to level 3.
            /// </summary>
            public CDouble LevelUpCost => Level * BaseCost;

            /// <summary>
            /// Starts from Level × BaseAttack and multiplies in one factor per active effect. A
            /// field that is zero or less leaves its factor at 1. Scare and Weakened are
            /// percentages taken off, and AttackBoost is a percentage added. Example: Level 3 and
            /// BaseAttack 2 give 6. ScareValue 10, Weakened 20 and AttackBoost 10 give 0.9 × 0.8 ×
            /// 1.1 = 0.792, so the result is 4.752.
            /// </summary>
            private CDouble CalculateAttack()
            {
                CDouble attack = Level * BaseAttack;
                CDouble enemyDecrease = 1;
                if (ScareValue > 0)
                {
                    enemyDecrease = 1 - (ScareValue / 100);
                }

                if (Weakened > 0)
                {
                    enemyDecrease *= (1 - (Weakened / 100));
                }

                if (AttackBoost > 0)
                {
                    enemyDecrease *= (1 + (AttackBoost / 100));
                }

                return attack * enemyDecrease;
            }

            /// <summary>
            /// Gives the attack delay in milliseconds, because the game loop subtracts elapsed
            /// milliseconds from AttackTimer and reloads it from this value. Each level takes 1%
            /// off, compounded; Slowed adds a percentage and SpeedBuff removes one. Example:
            /// BaseInverval 1000 at Level 10 gives about 904.4. Slowed 20 raises that to about
            /// 1085.3, and SpeedBuff 10 then lowers it to about 976.8.
            /// </summary>
            private CDouble CalculateInverval()
            {
                CDouble inverval = BaseInverval * Math.Pow(0.99, Level.ToInt());
                if (Slowed > 0)
                {
                    inverval *= 1 + (Slowed / 100);
                }

                if (SpeedBuff > 0)
                {
                    inverval *= 1 - (SpeedBuff / 100);
                }
                return inverval;
            }
            /// <summary>
            /// CreateEnemy sets this to true for every enemy.
            /// </summary>
            public bool IsAttacker;
            public CDouble BaseMaxHp = 1;
            public CDouble BaseAttack = 0;
            /// <summary>
            /// Delay in milliseconds at level 1, before the per-level reduction.
            /// </summary>
            public CDouble BaseInverval = 1000;
            public CDouble BaseCost = 1;
            /// <summary>
            /// Scales MaxHp, AttackPower and LevelUpCost and shortens AttackInverval. CreateEnemy
            /// sets it for enemies from the wave number.
            /// </summary>
            public CDouble Level = 1;
            public CDouble Exp = 0;
            /// <summary>
            /// Stays at 1 until Init or a constructor sets it. A creature built with an object
            /// initializer keeps this value unless Init runs, which is why Start calls Init on each
            /// pet template.
            /// </summary>
            public CDouble CurrentHP = 1;
            /// <summary>
            /// The upgrade button disappears once Level reaches this.
            /// </summary>
            public CDouble MaxLevel = 50;
            public bool CanShoot;
            /// <summary>
            /// Milliseconds left before the next action. It counts down and can go negative, and
            /// the creature acts once it is zero or less.
            /// </summary>
            public long AttackTimer;
            public Texture2D image;
            /// <summary>
            /// Percentage that lowers this creature's attack and raises the damage it takes. A
            /// scaring pet sets it to at most 50.
            /// </summary>
            public CDouble ScareValue = 0;
            /// <summary>
            /// Percentage added to the attack delay. A Slow trap sets it.
            /// </summary>
            public CDouble Slowed = 0;
            /// <summary>
            /// Milliseconds. While it is above zero, the enemy skips its walking step.
            /// </summary>
            public CDouble StunDuration = 0;
            /// <summary>
            /// Damage dealt once per one-second trap tick. It falls by 10% after each tick.
            /// </summary>
            public CDouble Poison = 0;
            /// <summary>
            /// Percentage taken off attack. A Weaken trap sets it.
            /// </summary>
            public CDouble Weakened = 0;
            /// <summary>
            /// Shown while DamageTextDuration is positive. The game loop clears both texts once
            /// that time runs out.
            /// </summary>
            public string DamageText = "";
            /// <summary>
            /// Milliseconds of floating text left. Draw also uses it to decide how far the text is
            /// slid.
            /// </summary>
            public float DamageTextDuration;
            /// <summary>
            /// Percentage added to attack. A neighbouring BuffAttack pet writes it.
            /// </summary>
            public CDouble AttackBoost = 0;
            /// <summary>
            /// Makes a room's trap fire only once per visit. It is set on entering a trapped room
            /// and cleared while the enemy is between rooms.
            /// </summary>
            public bool RoomTrapReceived;
            /// <summary>
            /// Extra damage added to each hit this creature receives. It halves after every hit.
            /// </summary>
            public CDouble BurnValue = 0;
            /// <summary>
            /// Halves every Move step.
            /// </summary>
            public bool IsShocked;
            public string HealText = "";
            /// <summary>
            /// A confused enemy's next attack has an even chance of hitting itself instead of the
            /// pet.
            /// </summary>
            public bool IsConfused;
            /// <summary>
            /// Percentage taken off the attack delay. A neighbouring Speed trap sets it.
            /// </summary>
            public CDouble SpeedBuff = 0;

            /// <summary>
            /// Adds the burn bonus, scales the total by ScareValue, then halves the burn so
            /// repeated hits carry less of it. Example: base 10, BurnValue 4 and ScareValue 20 give
            /// 14 × 1.2 = 16.8 taken from CurrentHP, and BurnValue drops to 2. HP may go below
            /// zero; the game loop treats zero or less as dead. Returns the amount subtracted.
            /// </summary>
            public CDouble TakeDamage(CDouble baseDamage)
            {
                var removed = baseDamage + BurnValue;

                removed *= 1+(ScareValue/100);

                BurnValue *= 0.5;
                CurrentHP -= removed;
                DamageTextDuration = 500;
                DamageText = removed.ToGuiText();
                return removed;
            }

            /// <summary>
            /// Adds healValue but never past MaxHp, and returns the amount actually gained.
            /// Example: at 90 of 100 HP, a heal of 30 sets HP to 100 and returns 10. The heal text
            /// and its 500 ms timer are set in every case, including a gain of 0.
            /// </summary>
            public CDouble Heal(CDouble healValue)
            {
                CDouble result = healValue;
                CDouble  before = CurrentHP;
                CurrentHP += healValue;
                if (CurrentHP > MaxHp)
                {
                    result = MaxHp - before;
                    CurrentHP = MaxHp;
                }

                DamageTextDuration = 500;
                HealText = result.ToGuiText();

                return result;
            }

            /// <summary>
            /// Text for Special shown in the pet panels. The numbers come from this creature's
            /// current values, so a preview copy one level higher shows the next level's figures.
            /// </summary>
            public string Description
            {
                get
                {
                    var special = "None";
                    switch (Special)
                    {
                        case CreatureSpecial.Confuse:
                            special = "Confuses the enemy. A confused enemy has a 50% chance to attack itself instead of your pet.";
                            break;
                        case CreatureSpecial.Scare:
                            // Uses the same formula and 50 cap as the scare the game loop applies,
                            // so Level 3 reads 8%.
                            var scaredness = (5 + Level).ToInt();
                            if (scaredness > 50)
                            {
                                scaredness = 50;
                            }
                            special = $"Scares enemies to run away and reduces their attack power and increases their damage taken by {scaredness}%";
                            break;
                        case CreatureSpecial.Poison:
                            special = $"Poisons an enemy by {AttackPower.ToGuiText()} every second.";
                            break;
                        case CreatureSpecial.Drain:
                            special = $"Drains the enemy health every attack by {AttackPower.GuiText} to heal herself.";
                            break;
                        case CreatureSpecial.Ranged:
                            special = "Attacks a random enemy, independent of distance.";
                            break;
                        case CreatureSpecial.Burn:
                            special = $"Burns a random enemy by {AttackPower.GuiText}. A burned enemy will take that as extra damage every hit received.";
                            break;
                        case CreatureSpecial.Heal:
                            // Uses the same Level × 6 that a slime heals in the game loop.
                            special = $"Heals the pet with the lowest hp by {(Level * 6).GuiText}.";
                            break;
                        case CreatureSpecial.BuffAttack:
                            special = $"Buffs the damage of all pets in the 4 surrounding fields by {(Level * 5).GuiText}%.";
                            break;
                    }

                    return special;
                }
            }
            /// <summary>
            /// Returns the texture given to the constructor when there is one, otherwise the pet's
            /// picture. Templates built with initializers and creatures made by the copy
            /// constructor leave image unset, so they show the pet picture.
            /// </summary>
            public Texture2D Image
            {
                get
                {
                    if (image != null)
                    {
                        return image;
                    }

                    return Pet.Image;
                }
            }

            /// <summary>
            /// Supplies the name and picture. It also supplies the pet type that the game loop uses
            /// to pick the Slime, Pumpkin, Witch and Pandora actions.
            /// </summary>
            public Pet Pet = new Pet();

            public Creature()
            {
            }

            /// <summary>
            /// Builds a creature with its own texture and box. hp sets both BaseMaxHp and
            /// CurrentHP, so at Level 1 it starts at full health.
            /// </summary>
            public Creature(Texture2D Image, float marginLeft, float marginTop, float width, float height,
                Type type, int hp = 1, bool isCreature = false, bool canShoot = false)
            {
                this.image = Image;
                this.marginLeft = marginLeft;
                this.marginTop = marginTop;
                this.width = width;
                this.height = height;
                BaseMaxHp = hp;
                CurrentHP = hp;
                IsAttacker = isCreature;
                CanShoot = canShoot;
                this.Type = type;
            }

            /// <summary>
            /// Copies the stats, level, special, pet, current HP and the two buff fields. It does
            /// not copy position, size, own texture, timers or the enemy status effects. Buying a
            /// pet and the upgrade preview both use it.
            /// </summary>
            public Creature(Creature creature)
            {
                BaseMaxHp = creature.BaseMaxHp;
                CurrentHP = creature.CurrentHP;
                IsAttacker = creature.IsAttacker;
                CanShoot = creature.CanShoot;
                this.Type = creature.Type;
                BaseAttack = creature.BaseAttack;
                BaseInverval = creature.BaseInverval;
                Special = creature.Special;
                BaseCost = creature.BaseCost;
                Pet = creature.Pet;
                Level = creature.Level;
                SpeedBuff = creature.SpeedBuff;
                AttackBoost = creature.AttackBoost;
            }

            /// <summary>
            /// Fills HP to the level's MaxHp and clears AttackTimer, so the creature can act on its
            /// first frame in reach.
            /// </summary>
            public void Init()
            {
                CurrentHP = MaxHp;
                AttackTimer = 0;
            }

            /// <summary>
            /// The centre point of the box in layout coordinates.
            /// </summary>
            public float GetCenterHeight()
            {
                return marginTop + height / 2;
            }

            public float GetCenterWidth()
            {
                return marginLeft + width / 2;
            }

            /// <summary>
            /// Tests this creature against element using shrunken boxes. This creature uses its
            /// inner 20%–80% box. A Player element uses its central 40%–60% box; any other element
            /// uses 30%–70% across and 20%–80% down. Across, either edge of the element box must
            /// lie strictly inside. Down, the test passes if the element box spans this box, or if
            /// its top or its bottom lies inside.
            /// </summary>
            public bool Check(Creature element)
            {
                if (element.Type == Type.Player)
                {
                    // newWidth and newHeight hold the right and bottom coordinates of the element
                    // box, not its sizes.
                    var newMarginTop = element.marginTop + (element.height * 0.40f);
                    var newMarginLeft = element.marginLeft + (element.width * 0.40f);
                    var newWidth = element.marginLeft + (element.width * 0.60f);
                    var newHeight = element.marginTop + (element.height * 0.60f);

                    var match1 = marginTop + height * 0.2f;
                    var match3 = marginLeft + width * 0.2f;
                    var match2 = marginLeft + width * 0.8f;
                    var match4 = marginTop + height * 0.8f;

                    if ((newMarginLeft < match2 && newMarginLeft > match3)
                        || (newWidth < match2 && newWidth > match3))
                    {
                        if ((newHeight > match4 && newMarginTop < match1)
                            || (newMarginTop < match4 && newMarginTop > match1)
                            || (match4 > newHeight && match1 < newHeight))
                        {
                            return true;
                        }
                    }


                    return false;
                }

                // Example: this creature at left 100, width 100 spans 120–180. An element at left
                // 140, width 60 gives xCoord 158, which is inside. With this creature at top 0,
                // height 100 (20–80) and the element at top 30, height 60 (topCoord 42), the
                // vertical test passes as well.
                var topCoord = element.marginTop + (element.height * 0.20f);
                var xCoord = element.marginLeft + (element.width * 0.30f);
                var yCoord = element.marginLeft + (element.width * 0.70f);
                var bottomCoord = element.marginTop + (element.height * 0.80f);

                var top = marginTop + height * 0.2f;
                var left = marginLeft + width * 0.2f;
                var right = marginLeft + width * 0.8f;
                var bottom = marginTop + height * 0.8f;

                if (xCoord < right && xCoord > left || yCoord < right && yCoord > left)
                {
                    if ((bottomCoord > bottom && topCoord < top) || (topCoord < bottom && topCoord > top)
                        || (bottom > bottomCoord && top < bottomCoord))
                    {
                        return true;
                    }
                }


                return false;
            }

            /// <summary>
            /// Moves only sideways. A negative distance moves left; the game loop passes -5 for
            /// enemy shots.
            /// </summary>
            public void Shoot(float distance)
            {
                marginLeft += distance;
            }

            /// <summary>
            /// Steps distance layout units per call in CurrentMovement's direction, halved while
            /// shocked. Right is a negative left step. Up lowers marginTop because y grows
            /// downward.
            /// </summary>
            public void Move(float distance)
            {
                if (IsShocked)
                {
                    distance *= 0.5f;
                }

                switch (CurrentMovement)
                {
                    case Movement.left:
                        MoveLeft(distance);
                        break;

                    case Movement.right:
                        MoveLeft(distance * -1);
                        break;
                    case Movement.up:
                        MoveUp(distance);
                        break;
                    case Movement.down:
                        MoveDown(distance);
                        break;
                }
            }

            public void MoveUp(float distance)
            {
                marginTop -= distance;
            }

            public void MoveDown(float distance)
            {
                marginTop += distance;
            }

            internal void MoveLeft(float distance)
            {
                marginLeft -= distance;
            }

            /// <summary>
            /// Draws an enemy or shot at its own margins. It draws the picture, an invisible label
            /// whose tooltip lists HP, attack, delay and active effects, the floating damage and
            /// heal text, a health bar above and an attack bar below.
            /// </summary>
            public void Draw()
            {
                GUI.DrawTexture(new Rect(Width(marginLeft), Height(marginTop + 5), Width(width), Height(height)), Image);

                var modifiers = "";
                if (IsShocked)
                {
                    modifiers += "\nWalking speed is decreased by 50%";
                }

                if (BurnValue > 0)
                {
                    modifiers += "\nBurned by " + BurnValue.ToGuiText();
                }

                if (Poison > 0)
                {
                    modifiers += $"\nPoisoned by {Poison.ToGuiText()}";
                }

                if (Weakened > 0)
                {
                    modifiers += $"\nWeakened by {Weakened.ToGuiText()}%";
                }

                if (ScareValue > 0)
                {
                    modifiers += $"\nScared by {ScareValue.ToGuiText()}%";
                }

                if (Slowed > 0)
                {
                    modifiers += $"\nAttack speed decreased by {Slowed.ToGuiText()}%";
                }

                if (StunDuration > 0)
                {
                    modifiers += $"\nStunned for {StunDuration.ToGuiText()} seconds";
                }

                // The visible text is empty; the stats go in the GUIContent tooltip.
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 5), Width(width), Height(height)),
                    new GUIContent(
                        $"",
                        $"HP: {CurrentHP.GuiText} / {MaxHp.GuiText}\nAttack: {AttackPower.GuiText}\nAttack Delay: {AttackInverval.GuiText}{modifiers}"));

                // The offset shrinks with the time left. At 500 ms the damage text sits 20 units
                // right of the creature and slides back as the timer runs down, while the heal
                // text slides in from the left.
                if (DamageTextDuration > 0)
                {
                    if (!string.IsNullOrEmpty(DamageText))
                    {
                        // LabelStyle is the skin's shared Label style, so this colour applies to
                        // every label drawn after it until it is reset below.
                        Instance.LabelStyle.normal.textColor = Color.red;
                        GUI.Label(new Rect(Width(marginLeft + (DamageTextDuration / 25)), Height(marginTop + 10), Width(width), Height(height)),
                            new GUIContent("-" + DamageText));
                    }

                    if (!string.IsNullOrEmpty(HealText))
                    {
                        Instance.LabelStyle.normal.textColor = Color.green;
                        GUI.Label(new Rect(Width(marginLeft - (DamageTextDuration / 25)), Height(marginTop + 30), Width(width), Height(height)),
                            new GUIContent(HealText));
                    }
                }

                // Restores the default colour so later labels are not drawn red or green.
                Instance.LabelStyle.normal.textColor = Gui.MainColor;

                double perc = CurrentHP.Double / MaxHp.Double;
                CreateProgressBar((int)marginLeft - 5, (int)marginTop - 5, 60, 20, perc, HealthBarEnemy);

                // The bar fills as the timer runs down. A timer equal to the delay gives 0 and a
                // timer of 0 gives 1. A negative timer gives more than 1, which CreateProgressBar
                // clamps.
                double percent = 1 - ((double)AttackTimer / AttackInverval.Double);
                CreateProgressBar((int)marginLeft, (int)marginTop + 60, width, 2, percent, ActionBarEnemy);
            }

            /// <summary>
            /// Draws a placed pet inside the given room box; the parameters hide the fields of the
            /// same names. It shows the same tooltip and floating text as the other Draw. It puts
            /// the health bar above the picture and places the attack bar according to size.
            /// </summary>
            public void Draw(int marginLeft, int marginTop, int width, int height)
            {
                GUI.DrawTexture(new Rect(Width(marginLeft), Height(marginTop), Width(width), Height(height)), Image);
                double perc = CurrentHP.Double / MaxHp.Double;
                CreateProgressBar(marginLeft, marginTop - 10, width, 20, perc, HealthBar);
                var modifiers = "";
                if (IsShocked)
                {
                    modifiers += "\nWalking speed is decreased by 50%";
                }

                if (BurnValue > 0)
                {
                    modifiers += "\nBurned by " + BurnValue.ToGuiText();
                }

                if (Poison > 0)
                {
                    modifiers += $"\nPoisoned by {Poison.ToGuiText()}";
                }

                if (Weakened > 0)
                {
                    modifiers += $"\nWeakened by {Weakened.ToGuiText()}%";
                }

                if (ScareValue > 0)
                {
                    modifiers += $"\nScared by {ScareValue.ToGuiText()}%";
                }

                if (Slowed > 0)
                {
                    modifiers += $"\nAttack speed decreased by {Slowed.ToGuiText()}%";
                }

                if (StunDuration > 0)
                {
                    modifiers += $"\nStunned for {StunDuration.ToGuiText()} seconds";
                }


                GUI.Label(new Rect(Width(marginLeft), Height(marginTop + 5), Width(width), Height(height)),
                    new GUIContent(
                        $"",
                        $"HP: {CurrentHP.GuiText} / {MaxHp.GuiText}\nAttack: {AttackPower.GuiText}\nAttack Delay: {AttackInverval.GuiText}{modifiers}"));

                if (DamageTextDuration > 0)
                {
                    if (!string.IsNullOrEmpty(DamageText))
                    {
                        Instance.LabelStyle.normal.textColor = Color.red;
                        GUI.Label(new Rect(Width(marginLeft + (DamageTextDuration / 25)), Height(marginTop + 10), Width(width), Height(height)),
                            new GUIContent(
                                "-" + DamageText));
                    }

                    if (!string.IsNullOrEmpty(HealText))
                    {
                        Instance.LabelStyle.normal.textColor = Color.green;
                        GUI.Label(new Rect(Width(marginLeft + 30 - (DamageTextDuration / 25)), Height(marginTop + 30), Width(width), Height(height)),
                            new GUIContent(
                                HealText));
                    }
                }


                Instance.LabelStyle.normal.textColor = Gui.MainColor;
                var percent = 1 - ((double)AttackTimer / AttackInverval.Double);
                // The 200-wide boss picture gets a wider bar below the image. Room pets get a thin
                // bar along its lower edge.
                if (width > 100)
                {
                    CreateProgressBar(marginLeft + 5, marginTop + height + 10, width - 20, 3, percent, ActionBar);
                }
                else
                {
                    CreateProgressBar(marginLeft, marginTop + height - 10, width, 2, percent, ActionBar);
                }
            }

            /// <summary>
            /// Scales position and size through Width and Height and clamps percent to 0–1. It then
            /// draws bar over that share of the width, less a one-unit inset. NaN, which a zero
            /// MaxHp or zero delay produces, counts as 0, and nothing is drawn at 0.
            /// </summary>
            public void CreateProgressBar(int marginLeft, int marginTop, float width, float height, double percent, Texture2D bar)
            {
                var left = Width(marginLeft);
                var top = Height(marginTop);
                width = Width(width);
                height = Height(height);
                if (percent < 0 || Double.IsNaN(percent))
                {
                    percent = 0;
                }

                if (percent > 1)
                {
                    percent = 1;
                }

                // The guard tests the static HealthBar that Show loads, whatever texture is passed
                // as bar.
                if (percent > 0 && HealthBar != null)
                {
                    GUI.DrawTexture(new Rect(left + Width(1), top, (float)(percent * (width - Width(1))), height - Height(0)),
                        bar);
                }

            }
        }

        /// <summary>
        /// A trap or boost placed in a room. Its power and cost come from Level, and the game loop
        /// reads Type to pick its effect.
        /// </summary>
        public class Trap
        {
            public TrapType Type;
            public Texture2D Image;
            public CDouble BaseAttack = 0;
            public CDouble BaseCost = 1;
            public CDouble Level = 1;
            /// <summary>
            /// Counts generator payouts. It is reset to 0 for every trap when a wave is cleared.
            /// The copy constructor does not copy it, so a newly placed trap starts at 0.
            /// </summary>
            public CDouble TriggersThisWave = 0;

            public Trap()
            {
            }

            public Trap(Trap trap)
            {
                Type = trap.Type;
                BaseAttack = trap.BaseAttack;
                Image = trap.Image;
                BaseCost = trap.BaseCost;
                Level = trap.Level;
            }
            /// <summary>
            /// The enum name, also shown as the trap's title.
            /// </summary>
            public string Name => this.Type.ToString();

            /// <summary>
            /// Upgrade cap per type. None, and any type not listed, fall back to 10.
            /// </summary>
            public CDouble MaxLevel {
                get
                {
                    CDouble maxLevel = 10;
                    switch (Type)
                    {
                        case TrapType.Arrow:
                        case TrapType.Lightning:
                        case TrapType.Poison:
                            maxLevel = 99;
                            break;
                        case TrapType.Slow:
                        case TrapType.Stun:
                        case TrapType.Weaken:
                        case TrapType.Speed:
                            maxLevel = 10;
                            break;
                        case TrapType.Generator:
                            maxLevel = 20;
                            break;
                    }

                    return maxLevel;
                }
            }

            /// <summary>
            /// Effect strength, read according to Type. For Generator it is points per tick. For
            /// Slow, Weaken and Speed it is a percentage. For Stun it is seconds.
            /// </summary>
            public CDouble AttackPower => Level * BaseAttack;

            /// <summary>
            /// Example: a Generator at Level 1 with BaseCost 20 costs (0.5 + 1) × 20 = 30 to raise
            /// to level 2.
            /// </summary>
            public CDouble LevelUpCost => (0.5 + Level) * BaseCost;

            public string Description
            {
                get
                {
                    var description = "";
                    switch (Type)
                    {
                        case TrapType.Arrow:
                            description = "Damages an enemy after entering this field.";
                            break;
                        case TrapType.Lightning:
                            description = "Damages, and shocks an enemy after entering this field.\nShock will reduce the walking speed by 50%.";
                            break;
                        case TrapType.Slow:
                            description = $"Slows an enemy after entering this field.\nSlow will increase the attack delay of an enemy by {AttackPower.GuiText} %.";
                            break;
                        case TrapType.Stun:
                            description = $"Stuns an enemy after entering this field.\nA stunned enemy will stop doing anything for {AttackPower.GuiText} seconds.";
                            break;
                        case TrapType.Poison:
                            description = $"Poisons an enemy after entering this field by {AttackPower.ToGuiText()} damage every second.\nThe damage decreases by 10% every time.";
                            break;
                        case TrapType.Generator:
                            description = "Generates " + AttackPower?.ToString() + " point per second.\nIt can trigger at most 20 times per wave.";
                            break;
                        case TrapType.Weaken:
                            description = $"Reduces the damage an enemy which entered does by {AttackPower.GuiText}%.";
                            break;
                        case TrapType.Speed:
                            description = $"Reduces the attack delay of defenders in the 4 surrounding areas by {AttackPower.GuiText}%.";
                            break;
                    }

                    return description;
                }
            }
        }

        /// <summary>
        /// One board cell. The 30 grid rooms have Row 1–5 and Column 1–6. The boss room keeps Row
        /// and Column at 0 and is marked by IsBossRoom.
        /// </summary>
        public class Room
        {
            public Trap Trap;
            public Creature Creature;

            public bool IsBossRoom;
            /// <summary>
            /// Top-left corner in layout coordinates. GetRoom and the centre tests measure enemy
            /// positions against it.
            /// </summary>
            public int PosTop;
            public int PosLeft;
            public int Row;
            public int Column;


            /// <summary>
            /// Numbers grid rooms 1–30 row by row as 6 × (Row − 1) + Column; for example Row 3,
            /// Column 2 is 14. The boss room, or any Row outside 1–5, gives 0. GetSurroundingRooms
            /// relies on this numbering.
            /// </summary>
            public int RoomNumber
            {
                get
                {
                    int number = 0;
                    if (Row == 1)
                    {
                        return Column;
                    }

                    if (Row == 2)
                    {
                        return 6 + Column;
                    }

                    if (Row == 3)
                    {
                        return 12 + Column;
                    }

                    if (Row == 4)
                    {
                        return 18 + Column;
                    }

                    if (Row == 5)
                    {
                        return 24 + Column;
                    }

                    return number;
                }
            }
            public CDouble Level = 0;
        }

        /// <summary>
        /// Walking directions for Move. none leaves the creature in place.
        /// </summary>
        public enum Movement
        {
            none,
            left,
            right,
            up,
            down
        }

        /// <summary>
        /// Collision kind read by Check. Only Player gets the narrow hit box.
        /// </summary>
        public enum Type
        {
            None,
            Shoot,
            Player
        }

        /// <summary>
        /// Extra effect of a pet. The game loop checks Scare, Poison, Drain, Confuse and Heal
        /// during melee. The slime, pumpkin, witch and Pandora actions are chosen by pet type
        /// instead.
        /// </summary>
        public enum CreatureSpecial
        {
            None,
            Confuse,
            Scare,
            Poison,
            Drain,
            Ranged,
            Burn,
            Heal,
            BuffAttack
        }

        /// <summary>
        /// Trap kinds. The lower-case name also forms the image path, e.g. Gui/trap_arrow.
        /// </summary>
        public enum TrapType
        {
            None,
            Arrow,
            Lightning,
            Slow,
            Stun,
            Poison,
            Generator,
            Weaken,
            Speed,
        }
    }
}
