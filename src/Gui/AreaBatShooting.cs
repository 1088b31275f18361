/*
 * Runs a bat-shooting minigame drawn with Unity's immediate-mode GUI in a 960 by 600 layout space.
 * Show draws the scene, and while no game is running it also draws a panel whose button calls
 * Start. Update advances a running game each frame: it takes shots through CheckFingerTouch, moves
 * each enemy by its type, and asks CreateEnemies for the next wave once the list is empty.
 * Enemies, the player and the last shot marker are all Element objects, whose Check, Move, Fall
 * and GetHit handle collision, bouncing or wrapping at the borders, and damage. EndGame stops a
 * run, records the high score and computes an event reward that the next Start adds to the
 * statistics.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    public class AreaBatShooting : GuiBase

    {
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public static bool FromAfkPage = false;
        /// <summary>
        /// Gates Update: while false, Update returns at once, so neither the shot cooldown nor the
        /// game advances. Close clears it.
        /// </summary>
        public static bool IsShown = false;
        private Texture2D Background;
        private Texture2D ImageSuperGhost;
        private Texture2D ImageGhost;
        private Texture2D ImageWitch;
        private Texture2D ImageBat;
        private Texture2D ImageSuperBat; //bat_evo
        private Texture2D ImageUfo;
        /// <summary>
        /// Shared, publicly reachable box textures. Show loads them on its first call, and they
        /// stay null until then.
        /// </summary>
        public static Texture2D ImageBox2 = null, ImageBox = null;
        /// <summary>
        /// True between Start and EndGame. While true, Update runs the game and Show hides the
        /// start panel.
        /// </summary>
        private bool isFlying = false;
        /// <summary>
        /// Live enemies. Update moves and removes them, and when the list becomes empty the next
        /// wave is spawned.
        /// </summary>
        List<AreaBatShooting.Element> Enemies = new List<AreaBatShooting.Element>();

        private AreaBatShooting.Element Player;
        /// <summary>
        /// Marker for the most recent shot. CheckFingerTouch replaces it on each accepted touch,
        /// and it also serves as the hit probe against enemies.
        /// </summary>
        private AreaBatShooting.Element LastShotPos;
        public CDouble Points = new CDouble(0);
        CDouble CurrentWave = new CDouble(1);
        private bool Initialized = false;
        /// <summary>
        /// Milliseconds until another shot is allowed. Update lowers it by the frame time even
        /// between games, so it can go well below zero.
        /// </summary>
        private CDouble ShootingDelay = new CDouble(0);
        /// <summary>
        /// Reward computed by EndGame and shown in the panel. It is only added to the statistics by
        /// the next Start.
        /// </summary>
        public CDouble CandiesReceived = new CDouble(0);
        /// <summary>
        /// Touch position converted into the 960 by 600 layout, offset by 5 so the 10-pixel shot
        /// marker is centred on it.
        /// </summary>
        private float TouchLeft = 0;
        private float TouchTop = 0;

        /// <summary>
        /// Single shared instance, created when the class is first used.
        /// </summary>
        public static AreaBatShooting Instance = new AreaBatShooting();

        public void Show()
        {
            // Textures and the player element are created once, on the first Show, so the player
            // must exist before Update or Start runs.
            if (Initialized == false)
            {
                ImageBox2 = (Texture2D)Resources.Load("Gui/redbox2", typeof(Texture2D));
                ImageBox = (Texture2D)Resources.Load("Gui/redbox", typeof(Texture2D));
                ImageWitch = (Texture2D)Resources.Load("Gui/pets/witch_evo", typeof(Texture2D));
                ImageBat = (Texture2D)Resources.Load("Gui/pets/bat", typeof(Texture2D));
                ImageSuperBat = (Texture2D)Resources.Load("Gui/pets/bat_evo", typeof(Texture2D));
                ImageGhost = (Texture2D)Resources.Load("Gui/pets/ghost", typeof(Texture2D));
                ImageSuperGhost = (Texture2D)Resources.Load("Gui/pets/ghost_evo", typeof(Texture2D));
                ImageUfo = (Texture2D)Resources.Load("Gui/pets/ufo", typeof(Texture2D));
                Background = (Texture2D)Resources.Load("Gui/bgbatshooter", typeof(Texture2D));
                // The player is 133 by 200 at (430, 400). Its hit band, per Element.Check, is only
                // the middle 40 to 60 percent of that box.
                Player = new AreaBatShooting.Element(HeroImage.DefaultAva, 430, 400, 133, 200, Type.Player);
                LastShotPos = new AreaBatShooting.Element();
                Initialized = true;
            }
            // Drawing order sets the layering: background, then enemies, the shot marker and
            // finally the player on top.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Background);
            foreach (AreaBatShooting.Element pickableElement in Enemies)
                pickableElement.Draw();

            LastShotPos?.Draw();
            Player.Draw();

            GUI.Box(new Rect(Width(10), Height(10), Width(150), Height(60)), "");
            GUI.Label(new Rect(Width(15), Height(12), Width(140), Height(25)), "Points: " + Points.ToGuiText());
            GUI.Label(new Rect(Width(15), Height(40), Width(140), Height(25)), "Wave: " + CurrentWave.GuiText);
            if (isFlying == false)
            {
                // The panel grows by 40 when a reward line is shown, and offset moves the high
                // score and button down by 35 to make room.
                int height = 300;
                if (CandiesReceived > 0)
                    height = 340;
                GUI.Box(new Rect(Width(350), Height(120), Width(300), Height(height + 20)), "");
                GUI.Label(new Rect(Width(360), Height(130), Width(240), Height(220)), "Try to hit the bats with your mouse (or finger in android) you see as fast as possible." +
                    "\nShooting will have a delay of 300 ms after each shot until you can shoot again." +
                    "\nYou get points when shooting them down, but the game will end when they hit you.");
                int offset = 380;
                if (CandiesReceived > 0)
                {
                    GUI.Label(new Rect(Width(360), Height(350), Width(240), Height(30)), "You received: " + CandiesReceived.GuiText);
                    // The 2000 shown here is the same cap EndGame applies, and the total includes
                    // the reward not yet banked.
                    GUI.Label(new Rect(Width(360), Height(380), Width(300), Height(30)), "Total from event: " + (App.State.Statistic.CurrencyFromMinigame + CandiesReceived).GuiText + " / 2000");
                    GUI.Label(new Rect(Width(520), Height(350), Width(240), Height(30)), EventUi.Instance.CurrencyImage);
                    offset += 35;
                }
                GUI.Label(new Rect(Width(360), Height(offset + 20), Width(240), Height(30)), "Highscore: " + App.State.Statistic.BatShooterScore.ToGuiText());
                if (GUI.Button(new Rect(Width(510), Height(offset + 20), Width(130), Height(30)), "Start Game"))
                {
                    // Start resets the game state immediately, so the next Update already runs the
                    // new game.
                    Start();
                }
            }
        }

        internal void Update()
        {
            if (!IsShown)
                return;

            showToast();
            // Frame time in whole milliseconds. At 60 fps this is 16, which counts down the
            // cooldown and the invincibility timers.
            var some = (long)(Time.deltaTime * 1000f);
            ShootingDelay -= some;

            if (isFlying)
            {
                // Shooting is handled before movement, so an enemy killed this frame is not moved
                // or checked against the player.
                CheckFingerTouch();
                AreaBatShooting.Element toAdd = null;
                
                foreach (AreaBatShooting.Element pickableElement in Enemies)
                {
                    pickableElement.MsInvincible -= some;
                }
                Player.MsInvincible -= some;

                if (toAdd != null)
                    Enemies.Add(toAdd);

                AreaBatShooting.Element toRemove = null;

                // The enemy is the caller, so Check takes its player branch and compares the
                // enemy's inner box with the player's middle band.
                foreach (AreaBatShooting.Element pickableElement in Enemies)
                {
                    if (pickableElement.Check(Player))
                    {
                        // The player has 1 HP, so the first hit that lands ends the run. If the
                        // player is still invincible, GetHit returns false and the enemy is
                        // removed without dealing damage.
                        if (Player.GetHit(pickableElement.ShootingPower))
                        {
                            EndGame();
                            return;
                        }
                        else
                        {
                            // Only one enemy is removed per frame. If several overlap the player,
                            // the last one found is removed.
                            toRemove = pickableElement;
                        }
                    }
                }

                if (toRemove != null)
                    Enemies.Remove(toRemove);
                toRemove = null;
                for (int i = 0; i < Enemies.Count; i++)
                {
                    Element enemy = Enemies[i];
                    if (enemy.Type == Type.Ufo)
                    {
                        // A UFO starts in Left mode, so Move turns 8 into -8, and Move does not
                        // bounce UFOs at the left edge. Once marginLeft drops below 0 the UFO is
                        // removed and the wave can end.
                        enemy.Move(8.0f);
                        if (enemy.marginLeft < 0)
                            toRemove = enemy;
                        continue;
                    }
                    if (enemy.Type == Type.Ghost)
                    {
                        // Speed grows with the wave and is capped at 2. For example, wave 10 gives
                        // 1.5 and wave 20 or later gives 2.
                        var move = 1.0f + 0.05f * CurrentWave.ToFloat();
                        if (move > 2.0f)
                            move = 2.0f;
                        enemy.Move(move);
                        continue;
                    }
                    if (enemy.Type == Type.SuperBat)
                    {
                        // The mode stays Down or Up, so Move does not force a sign. The horizontal
                        // step is a float between -1 and 4, or between -1 and -2 once past x 500.
                        // Fall's integer Range gives -1 or 0, which Fall turns positive when
                        // moving down and negative when moving up.
                        enemy.Fall(4);
                        var newMove = 3.0f;
                        if (enemy.marginLeft > 500)
                            newMove = -3.0f;
                        enemy.Move(UnityEngine.Random.Range(-1, 1 + newMove));
                        enemy.Fall(UnityEngine.Random.Range(-1, 1));
                        continue;
                    }
                    if (enemy.Type == Type.Bat)
                    {
                        // Two capped factors. Wave 11 gives 2 + 1.1 = 3.1, multiplied by 2.1 to
                        // about 6.5. From wave 21 on, 4 multiplied by 3.1 exceeds 10 and is capped
                        // at 10.
                        var move = 2.0f + 0.1f * CurrentWave.ToFloat();
                        if (move > 4)
                            move = 4;
                        move *= 1 + CurrentWave.ToFloat()/10;
                        if (move > 10)
                            move = 10;
                        // In Left mode Move makes any positive draw negative, so the bat only
                        // drifts left until the border bounce sets Right mode.
                        enemy.Move(UnityEngine.Random.Range(move * -1.0f, move + 0));
                        var bottom = 3;
                        if (enemy.marginTop > 450)
                            bottom = -3;

                        // Fall does not force a sign in Left or Right mode, so the random step is
                        // used as drawn. The extra 3 leans it downward, and below y 450 it becomes
                        // -3 and leans upward.
                        enemy.Fall(UnityEngine.Random.Range(move * -1.0f, move + bottom));
                        continue;
                    }
                    if (enemy.Type == Type.Bat1)
                    {
                        // In Left mode Move flips this to -5, which slows to -2 below y 450.
                        // Fall(1) sinks the bat 1 per frame until Fall wraps it from past 700 back
                        // to 0.
                        var newMove = 5.0f;
                        if (enemy.marginTop > 450)
                            newMove -= 3;
                        enemy.Move(newMove);
                        enemy.Fall(1);
                        continue;
                    }
                    if (enemy.Type == Type.Bat2)
                    {
                        // The sign here has no effect: in Right mode Move forces the step to +7.
                        var newMove = -7.0f;
                        enemy.Move(newMove);
                        enemy.Fall(1);
                        continue;
                    }
                    if (enemy.Type == Type.Bat3)
                    {
                        var newMove = 5.0f;
                        enemy.Move(newMove);
                        enemy.Fall(7);
                        continue;
                    }
                    // The witch circles the screen as a small state machine. Left along the top,
                    // down the left side at x 100, back up after y 500, right along the top, down
                    // the right side after x 850, then left along the bottom once past x 800 and y
                    // 450. Each frame it moves 12 either vertically or horizontally.
                    if (enemy.Type == Type.Witch)
                    {

                        if (enemy.marginLeft < 100)
                        {
                            enemy.MoveModus = MoveModus.Down;
                            // Clamping to 100 keeps the witch away from the left edge, where Move
                            // would otherwise bounce it right.
                            enemy.marginLeft = 100;
                        }
                        if (enemy.marginTop > 500 && enemy.MoveModus == MoveModus.Down)
                        {
                            enemy.MoveModus = MoveModus.Up;
                        }
                        if (enemy.MoveModus == MoveModus.Up && enemy.marginTop < 100)
                        {
                            enemy.MoveModus = MoveModus.Right;
                        }
                        if (enemy.marginLeft > 850 && enemy.MoveModus != MoveModus.Left)
                        {
                            enemy.MoveModus = MoveModus.Down;
                        }
                        if (enemy.MoveModus == MoveModus.Down && enemy.marginLeft > 800 && enemy.marginTop > 450)
                        {
                            enemy.MoveModus = MoveModus.Left;
                        }
                        if (enemy.MoveModus == MoveModus.Down || enemy.MoveModus == MoveModus.Up)
                            enemy.Fall(12.0f);
                        else
                            enemy.Move(12.0f);
                        continue;
                    }
                }

                // Only one UFO that left the screen is removed per frame, so the wave ends a frame
                // later for each extra one.
                if (toRemove != null)
                    Enemies.Remove(toRemove);
                if (Enemies.Count == 0)
                {
                    // A cleared wave leads straight into the next one. CreateEnemies uses the new
                    // wave number to pick the enemy set.
                    CurrentWave++;
                    CreateEnemies();
                }
                if (Player.CurrentHP <= 0)
                {
                    EndGame();
                    return;
                }
            }
        }
        public void Start()
        {
            if (CandiesReceived > 0)
            {
                // The reward from the previous EndGame is banked here, before the reset clears it.
                App.State.Statistic.CurrencyFromMinigame += CandiesReceived;
                App.State.Statistic.EvenItems += CandiesReceived;
                App.State.Statistic.EvenItemsTotal += CandiesReceived;
                CandiesReceived = 0;
            }
            CurrentWave = 1;
            CandiesReceived = 0;
            // New list and marker objects, so nothing from the previous run carries over.
            Enemies = new List<AreaBatShooting.Element>();
            Points = new CDouble(0);
            isFlying = true;
            LastShotPos = new AreaBatShooting.Element();
            Player.MaxHp = 1;
            Player.CurrentHP = 1;
            ShootingDelay = 0;
            // Enemy steps are fixed per frame and not scaled by Time.deltaTime, so the frame rate
            // sets their speed. Turning off vSync lets the 60 target apply.
            if (Application.targetFrameRate != 60)
            {
                Application.targetFrameRate = 60;
                QualitySettings.vSyncCount = 0;
            }
            CreateEnemies();
        }

        private void CreateEnemies()
        {
            var wave = CurrentWave.ToInt();
            // Size factor for the new enemies, taken from 1 minus the wave divided by 100 with
            // bounds 0.1 and 1. Wave 1 gives 0.99 and wave 50 gives 0.5, so later enemies are
            // smaller.
            float margins = (float)Check.MinMax((1 - (CurrentWave.ToFloat() / 100)), 0.1f, 1);

            // The checks run in order, so wave 50 gets only the witch and wave 10 only the UFO.
            // Wave 5 gets the two ghost-image SuperBats, and every other wave gets bats.
            if (wave % 50 == 0)
            {
                Enemies.Add(new AreaBatShooting.Element(ImageWitch, 1000, 100, 200 * margins, 200 * margins, Type.Witch, 5, true)
                {
                    MoveModus = MoveModus.Left
                });
            }
            else if (wave % 10 == 0)
            {
                // A UFO with 3 HP. At wave 10 its size is 150 × 0.8 × 0.9 = 108.
                Enemies.Add(new AreaBatShooting.Element(ImageUfo, 1000, 200, 150 * 0.8f * margins, 150 * 0.8f * margins, Type.Ufo, 3, true)
                {
                    MoveModus = MoveModus.Left
                });
            }
            else if (wave % 5 == 0)
            {
                var length = 1;
                // These use the ghost image but the SuperBat type, so Update moves them with the
                // SuperBat rules and a hit scores 1 point.
                Enemies.Add(new AreaBatShooting.Element(ImageGhost, 0, 0, 100 * margins, 100 * margins, Type.SuperBat, length, true)
                {
                    MoveModus = MoveModus.Down
                });
                Enemies.Add(new AreaBatShooting.Element(ImageGhost, 1000, 0, 100 * margins, 100 * margins, Type.SuperBat, length, true)
                {
                    MoveModus = MoveModus.Down
                });

                // Wave 5 has two of these enemies, wave 15 three and wave 25 or later four.
                if (CurrentWave > 5) {
                    Enemies.Add(new AreaBatShooting.Element(ImageSuperGhost, 300, 50, 100 * margins, 100 * margins, Type.SuperBat, length, true) {
                        MoveModus = MoveModus.Down
                    });
                }
                if (CurrentWave > 15)
                {
                    Enemies.Add(new AreaBatShooting.Element(ImageSuperGhost, 600, 200, 100 * margins, 100 * margins, Type.SuperBat, length, true)
                    {
                        MoveModus = MoveModus.Down
                    });
                }
            }
            else
            {
                var length = 1;
                // The bat count grows with the wave: one up to wave 5, then up to five after wave
                // 20. Each new one adds another movement pattern: Bat1, Bat, Bat2 and Bat3.
                Enemies.Add(new AreaBatShooting.Element(ImageBat, UnityEngine.Random.Range(0, 1000), 30, 100 * margins, 100 * margins, Type.Bat1, length, true)
                {
                    MoveModus = MoveModus.Left
                });

                if (CurrentWave > 5)
                {
                    Enemies.Add(new AreaBatShooting.Element(ImageBat, 1000, UnityEngine.Random.Range(0, 300), 100 * margins, 100 * margins, Type.Bat1, length, true)
                    {
                        MoveModus = MoveModus.Left
                    });
                }
                if (CurrentWave > 10) {
                    Enemies.Add(new AreaBatShooting.Element(ImageSuperBat, 0, UnityEngine.Random.Range(0, 300), 100 * margins, 100 * margins, Type.Bat, length, true)
                    {
                        MoveModus = MoveModus.Left
                    });
                }
                if (CurrentWave > 15)
                {
                    Enemies.Add(new AreaBatShooting.Element(ImageSuperBat, 0, UnityEngine.Random.Range(0, 150), 100 * margins, 100 * margins, Type.Bat2, length, true)
                    {
                        MoveModus = MoveModus.Right
                    });
                }
                if (CurrentWave > 20) {
                    Enemies.Add(new AreaBatShooting.Element(ImageSuperBat, 0, UnityEngine.Random.Range(150, 300), 100 * margins, 100 * margins, Type.Bat3, length, true)
                    {
                        MoveModus = MoveModus.Right
                    });
                }
            }
            return;
        }

        public void EndGame()
        {
            // The high score is only replaced, and only sent to the leaderboard, when this run
            // beats it.
            if (Points > App.State.Statistic.BatShooterScore)
            {
                App.State.Statistic.BatShooterScore = Points;
                Leaderboards.SubmitStat(LeaderBoardType.ScoreBatShooter, App.State.Statistic.BatShooterScore.ToInt());
            }
            CandiesReceived = 0;

            if (UpdateStats.CurrentEvent == Events.Halloween && App.State.Statistic.CurrencyFromMinigame < 2000)
            {
                // Half the points, capped so the event total stays at or below 2000. For example,
                // 150 points with 1950 already earned gives 75, which is cut to 50.
                CandiesReceived = (Points / 2);
               if (App.State.Statistic.CurrencyFromMinigame + CandiesReceived >2000)
                    CandiesReceived = (2000) - App.State.Statistic.CurrencyFromMinigame;
                CandiesReceived.Round();
                // No reward at all once the total event items exceed 10000.
                if (App.State.Statistic.EvenItemsTotal > 10000)
                {
                    CandiesReceived = 0;
                }
            }


            // Clearing this stops Update's game logic and brings Show's panel back, with the
            // reward visible.
            isFlying = false;
        }

        /// <summary>
        /// Leaves the game: a running game ends and the game is hidden. The candies it earned are
        /// banked by the next Start.
        /// </summary>
        public void Close()
        {
            if (isFlying)
            {
                EndGame();
            }

            IsShown = false;
        }

        public void CheckFingerTouch()
        {
            // Only the first newly began touch is used, and only while the cooldown has expired.
            // After it is handled the method returns, so at most one shot is taken per frame.
            var touches = InputHelper.GetTouches();
            foreach (var touch in touches)
            {
                if (touch.phase == TouchPhase.Began && ShootingDelay <= 0)
                {
                    TouchLeft = (touch.position.x / App.WidthMulti) - 5;
                    // Touch y counts up from the bottom of the screen, so it is flipped against
                    // the 600-high layout.
                    TouchTop = 600 + ((touch.position.y / App.HeightMulti) * -1) - 5;

                    float wantedAspectRatio = ((float)Screen.height /600f);

                    float scaleheight = ((float)Screen.width / 960);
                    // Alternate mapping for screens taller than the layout ratio. For example, 960
                    // by 900 gives 1.5 / 1.0 = 1.5, which exceeds 1.15, while 960 by 600 gives 1.0
                    // and keeps the default mapping.
                    if(wantedAspectRatio / scaleheight > 1.15)
                    {
                        TouchLeft = (touch.position.x / scaleheight) - 5;
                        TouchTop = (600-touch.position.y/wantedAspectRatio -5)*wantedAspectRatio / App.HeightMulti ;

                    }
                    Log.Info($"TouchLeft {TouchLeft} - TouchTop {TouchTop}, finger pos: {touch.position.x}, {touch.position.y}");
                    // The marker is 10 by 10 at the touch position minus 5, so its centre is
                    // exactly the converted touch point that Check tests.
                    LastShotPos = new AreaBatShooting.Element((Texture2D)Resources.Load("Gui/shot", typeof(Texture2D)), TouchLeft, TouchTop, 10, 10, Type.Player);




                    AreaBatShooting.Element toRemove = null;

                    foreach (AreaBatShooting.Element pickableElement in Enemies)
                    {
                        // The shot is the caller and the enemy is not the player, so this tests
                        // whether the shot's centre lies inside the enemy's inner 20 to 80 percent
                        // box.
                        bool ishit = LastShotPos.Check(pickableElement);
                        Log.Info("ishit:" + ishit);
                        // Once an enemy is killed, short-circuiting skips GetHit for the rest.
                        // Enemies earlier in the list that were hit but survived still lose HP.
                        if (ishit && toRemove == null && pickableElement.GetHit(1))
                        {
                            Player.Exp += pickableElement.MaxHp * 3;
                            // The score depends on type: a UFO gives 20, a witch 100 and a ghost
                            // 3. All other types, including the ghost-image SuperBats, give 1.
                            if (pickableElement.Type == Type.Ufo)
                                Points += 20;
                            else if (pickableElement.Type == Type.Witch)
                                Points += 100;
                            else if (pickableElement.Type == Type.Ghost)
                                Points += 3;
                            else
                                Points += 1;
                            toRemove = pickableElement;
                        }
                    }

                    if (toRemove != null)
                        Enemies.Remove(toRemove);
                    // The 300 ms cooldown starts on every accepted touch, whether it hit or
                    // missed.
                    ShootingDelay = 300;
                    return;
                }

            }


        }

        public enum Movement
        {
            none,
            left,
            right,
            up,
            down
        }
        /// <summary>
        /// Shared direction state for Move and Fall. Move forces the sign of its step only in Left
        /// or Right mode, and Fall only in Down or Up mode.
        /// </summary>
        public enum MoveModus
        {
            Left,
            Down,
            Up,
            Right,
        }

        public enum Type
        {
            None,
            Player,
            Ghost,
            Pumpkin,
            Bat,
            Bat1,
            Bat2,
            Bat3,
            SuperBat,
            Ufo,
            Witch
        }
        /// <summary>
        /// A positioned, sized sprite with hit points in the 960 by 600 layout, used for enemies,
        /// the player and the shot marker.
        /// </summary>
        public class Element
        {
            public Texture2D Image;
            public float marginLeft;
            public float marginTop;
            public float width;
            public float height;
            public bool ReachedLeftBorder => marginLeft <= 0;
            /// <summary>
            /// The top counts as reached while marginTop is at most the element's own height, not
            /// zero.
            /// </summary>
            public bool ReachedTopBorder => marginTop <= height;
            public bool ReachedRightBorder => marginLeft > 960 - width;

            public bool ReachedBottomBorder => marginTop > 600 - height;
            public CDouble MaxHp = 1;
            public CDouble CurrentHP = 1;
            public CDouble Speed = 1;
            public CDouble Level = 1;
            public CDouble Exp = 0;
            public AreaBatShooting.Type Type;
            /// <summary>
            /// Damage this enemy deals when Update finds it overlapping the player.
            /// </summary>
            public CDouble ShootingPower = 1;
            public CDouble ShootingInterval = 1000;
            public long ShootTimer;
            public bool IsCreature;
            public bool CanShoot;
            public bool ShootToRight;
            public bool ShootUpperPart;
            public AreaBatShooting.MoveModus MoveModus = AreaBatShooting.MoveModus.Down;
            /// <summary>
            /// Milliseconds of immunity after a hit, counted down by Update. GetHit sets it to 500
            /// for the player and 300 for others.
            /// </summary>
            public float MsInvincible;

            public Element()
            {
            }
            public Element(Texture2D Image, float marginLeft, float marginTop, float width, float height, AreaBatShooting.Type type, int hp = 1, bool isCreature = false, bool canShoot = false)
            {
                this.marginLeft = marginLeft;
                this.marginTop = marginTop;
                this.width = width;
                this.height = height;
                this.Image = Image;
                MaxHp = hp;
                CurrentHP = hp;
                IsCreature = isCreature;
                CanShoot = canShoot;
                Type = type;
            }
            public float GetCenterHeight()
            {
                return this.marginTop + this.height / 2;
            }
            public float GetCenterWidth()
            {
                return this.marginLeft + this.width / 2;
            }

            public bool Check(Element element)
            {
                // For a player target, the player's middle 40 to 60 percent band is compared with
                // this element's inner 20 to 80 percent box. With the player at (430, 400) and 133
                // by 200, the band spans x 483 to 510 and y 480 to 520.
                if (element.Type == Type.Player)
                {
                    var playerTop = element.marginTop + element.height * 0.4f;
                    var playerLeft = element.marginLeft + element.width * 0.4f;
                    var puffTop = marginTop + height * 0.2f;
                    var puffLeft = marginLeft + width * 0.2f;
                    var playerRight = element.marginLeft + element.width * 0.6f;
                    var playerBottom = element.marginTop + element.height * 0.6f;
                    var puffRight = marginLeft + width * 0.8f;
                    var puffBottom = marginTop + height * 0.8f;

                    // One of the band's vertical edges must lie strictly inside the inner box
                    // horizontally.
                    var isOnLeft = (playerLeft < puffRight && playerLeft > puffLeft);
                    var isOnRight = (playerRight < puffRight && playerRight > puffLeft);
                    if (isOnLeft || isOnRight)
                    {
                        // Vertically, a match needs the band's top or bottom inside the box, or
                        // the band spanning it.
                        var isContainingTop = (playerBottom > puffBottom) && (playerTop < puffTop);
                        var isInBetweenTop = (playerTop < puffBottom && playerTop > puffTop);
                        var isTopOnHeight = (puffTop < playerBottom && playerBottom < puffBottom);
                        if (isContainingTop || isTopOnHeight || isInBetweenTop)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    var objectElementStartHeight = element.marginTop + element.height * 0.2f;
                    var objectElementStartLeft = element.marginLeft + element.width * 0.2f;
                    var objectElementEndLeft = element.marginLeft + element.width * 0.8f;
                    var objectElemetnEndHeight = element.marginTop + element.height * 0.8f;

                    // For any other target, this element's centre must lie inside the target's
                    // inner box. For a target at (100, 100) sized 100, that means a centre from
                    // 120 to 180 on both axes.
                    float playerHeightCenter = marginTop + height * 0.5f;
                    float playerWidthCenter = marginLeft + width * 0.5f;
                    var isAboveLanguageStart = objectElementStartHeight <= playerHeightCenter;
                    var isAboveLanguageEnd = objectElemetnEndHeight >= playerHeightCenter;

                    var isBelowLanguageStart = objectElementStartLeft <= playerWidthCenter;
                    var isBelowLanguageEnd = objectElementEndLeft >= playerWidthCenter;

                    return isBelowLanguageStart && isBelowLanguageEnd && isAboveLanguageStart && isAboveLanguageEnd;
                }
                return false;
            }

            public void Shoot(float distance)
            {
                if (ShootToRight)
                    marginLeft -= distance;
                else
                    marginLeft += distance;
            }

            public void ShootDown(float distance)
            {
                marginTop += distance;
            }

            public void Fall(float distance)
            {
                // The bounces run first and the sign correction second, so in Down or Up mode the
                // step always goes the mode's way. In Left or Right mode the step is applied as
                // given.
                if (MoveModus == MoveModus.Down && ReachedBottomBorder)
                {
                    MoveModus = MoveModus.Up;
                }
                if (MoveModus == MoveModus.Up && ReachedTopBorder)
                {
                    MoveModus = MoveModus.Down;
                }
                if ((MoveModus == MoveModus.Down && distance < 0) || (MoveModus == MoveModus.Up && distance > 0))
                    distance *= -1;
                marginTop += distance;
                // Instead of leaving the screen vertically, the element wraps: past 700 it goes to
                // 0, and above -100 it goes to 600.
                if (marginTop < -100)
                    marginTop = 600;
                if (marginTop > 700)
                    marginTop = 0;
            }

            internal void Move(float distance)
            {
                // UFOs are excluded so they keep leaving to the left and can be removed by Update.
                if (MoveModus == MoveModus.Left && ReachedLeftBorder && this.Type != Type.Ufo)
                {
                    MoveModus = MoveModus.Right;
                }
                if (MoveModus == MoveModus.Right && ReachedRightBorder)
                {
                    MoveModus = MoveModus.Left;
                }
                if ((MoveModus == MoveModus.Left && distance > 0) || (MoveModus == MoveModus.Right && distance < 0))
                    distance *= -1;
                marginLeft += distance;
                // Horizontal wrap: below -100 the element jumps to 960, and past 1100 it jumps to
                // 0.
                if (marginLeft < -100)
                    marginLeft = 960;
                if (marginLeft > 1100)
                    marginLeft = 0;
            }

            public bool GetHit(CDouble power)
            {
                // Damage is ignored while invincible. The result is true only when a landed hit
                // takes HP to 0 or below.
                if (MsInvincible <= 0)
                {
                    CurrentHP -= power;
                    if (Type == Type.Player)
                        MsInvincible = 500;
                    else
                        MsInvincible = 300;

                    return CurrentHP <= 0;
                }
                return false;
            }

            /// <summary>
            /// Moves the element to the given position and draws it as a label with an HP bar.
            /// </summary>
            public void Update(float marginLeft, float marginTop)
            {
                this.marginLeft = marginLeft;
                this.marginTop = marginTop;
                GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(width), Height(height)), Image);
                var percent = CurrentHP.Double / MaxHp.Double;
                AreaBatShooting.CreateBossHPBar((int)marginLeft + 30, (int)marginTop - 10, width * 0.5f, 20, percent, CurrentHP.GuiText + " / " + MaxHp.GuiText);
            }



            public void Draw()
            {
                if (Image != null)
                    GUI.DrawTexture(new Rect(Width(marginLeft), Height(marginTop), Width(width), Height(height)), Image);
                // Only UFOs and witches show an HP bar: half their width wide, 30 right of and 10
                // above their corner.
                if (Type == Type.Ufo || Type == Type.Witch)
                {
                    var percent = CurrentHP.Double / MaxHp.Double;
                    AreaBatShooting.CreateBossHPBar((int)marginLeft + 30, (int)marginTop - 10, width * 0.5f, 20, percent, CurrentHP.GuiText + " / " + MaxHp.GuiText);
                }
            }
        }
    }
}
