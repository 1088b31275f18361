/*
 * Runs a side-scrolling shooter minigame drawn with Unity's immediate-mode GUI: a witch on the
 * left fires automatically to the right, while waves of ghosts, pumpkins and nightmares advance,
 * and some of them fire back. Show draws the scene in each GUI pass and hosts the start panel and
 * the upgrade menu. Update advances the simulation by Time.deltaTime, handling input, enemy fire,
 * collisions, movement and wave changes. Both work on the shared Instance: the player's position
 * fields, the shot and enemy lists of nested Element objects, and the isFlying and
 * ShouldShowUpgradeMenu flags that stop or pause the simulation. Start resets a game and spawns
 * wave 1; EndGame records the highscore and works out the event reward, which the next Start banks
 * into the saved statistics.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Helper;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// Holds all of the minigame's state as instance fields. The nested Element class models the
    /// witch, every enemy and every projectile alike, and its Type tells them apart.
    /// </summary>
    public class AreaGhostDefender : GuiBase
    {
        /// <summary>
        /// The player's position in layout units. Input changes these two fields, not the Player
        /// element, and Show copies them into Player in each GUI pass. Start resets them to 100 and
        /// 200.
        /// </summary>
        private float marginLeft = 100;
        private float marginTop = 200;
        public enum Movement
        {
            none,
            left,
            right,
            up,
            down
        }

        public static List<Rect> HitBoxes = new List<Rect>();
        public static List<Rect> HitBoxes2 = new List<Rect>();

        private Texture2D Background;
        private Texture2D ImageShot;
        private Texture2D ImageHeader;

        private Texture2D ImageUp;
        private Texture2D ImageLeft;
        private Texture2D ImageDown;
        private Texture2D ImageRight;

        private Texture2D ImageSuperGhost;
        private Texture2D ImageGhost;
        private Texture2D ImagePumpkin;
        private Texture2D ImageSuperPumpkin;
        private Texture2D ImageNightmare;
        private Texture2D ImageSuperNightmare;
        private Texture2D ImageShoot;
        private Texture2D ImageNightmareShoot;

        /// <summary>
        /// An extra direction input, read by the movement checks at the end of Update alongside
        /// keys and touch. Update sets it back to none after every simulated frame, so a value
        /// lasts one frame.
        /// </summary>
        private Movement PlayerMovement;

        /// <summary>
        /// True from Start until EndGame. While it is false, Update stops after the key handling
        /// and Show draws the start panel with the Start Game button.
        /// </summary>
        private bool isFlying;

        /// <summary>
        /// Projectiles fired by the witch. They move right and damage enemies by the witch's
        /// ShootingPower.
        /// </summary>
        private List<Element> AllShots = new List<Element>();
        /// <summary>
        /// Projectiles fired by enemies. They move left, or right when ShootToRight is set, and
        /// hurt the witch.
        /// </summary>
        private List<Element> EnemyShots = new List<Element>();
        private Element Player;
        /// <summary>
        /// The current wave's enemies. When the list empties, Update advances CurrentWave and
        /// refills it through CreateEnemies.
        /// </summary>
        private List<Element> Enemies = new List<Element>();

        private long bossSpecialAttackTimer;
        private long bossSpecialAttack = 2000;

        public static bool FromAfkPage = false;
        public static bool IsShown = false;

        /// <summary>
        /// The single shared instance. Update does nothing while the static IsShown is false.
        /// </summary>
        public static AreaGhostDefender Instance = new AreaGhostDefender();

        /// <summary>
        /// Milliseconds since the witch last fired. It is compared against Player.ShootingInterval,
        /// which upgrades lower.
        /// </summary>
        private long autoshootTimer;

        /// <summary>
        /// Fire period in milliseconds for every enemy, checked against each enemy's own
        /// ShootTimer. It is separate from the witch's upgradeable interval.
        /// </summary>
        private readonly long ShootingInterval = 600;

        /// <summary>
        /// Score of the current game. Each kill raises it by three times the enemy's max HP, and
        /// EndGame compares it with the stored highscore.
        /// </summary>
        public CDouble Points = 0;
        private CDouble CurrentWave = 1;

        /// <summary>
        /// Event currency earned by the last finished game. EndGame sets it, the start panel shows
        /// it, and the next Start adds it to the statistics and clears it.
        /// </summary>
        public CDouble CandiesReceived = 0;
        private bool ShouldShowUpgradeMenu = false;

        /// <summary>
        /// Target point of the tracked finger, converted to layout units by CheckFingerTouch. The
        /// movement checks steer the witch towards it while scrollFinger is set.
        /// </summary>
        private Vector2 TouchPposition;
        private float TouchLeft;
        private float TouchTop;
        /// <summary>
        /// Id of the finger being tracked, or -1 when there is none. The value -1 also turns off
        /// touch steering.
        /// </summary>
        private int scrollFinger = -1;
        private static int MoveButtons = 1;

        /// <summary>
        /// Milliseconds since the last menu or upgrade action. Update grows it, and actions that
        /// must not repeat within a second reset it.
        /// </summary>
        private float ManuOpenInterval = 0;

        /// <summary>
        /// Draws one GUI pass of the minigame, so it must run where Unity's GUI calls are valid. It
        /// draws the background, enemies, witch, shots and score box. Then it draws either the
        /// start panel when no game runs or, off Android, an Upgrade button, and last the upgrade
        /// menu while it is open. Clicking Start Game calls Start directly from here.
        /// </summary>
        public void Show()
        {
            // Runs on the first call only, since Player is null until then. It loads the textures
            // once and creates an initial witch, so the start panel has a scene to draw before any
            // game.
            if (Player == null)
            {
                ImageBox2 = (Texture2D)Resources.Load("Gui/redbox2", typeof(Texture2D));
                ImageBox = (Texture2D)Resources.Load("Gui/redbox", typeof(Texture2D));
                ImagePumpkin = (Texture2D)Resources.Load("Gui/pets/pumpkin", typeof(Texture2D));
                ImageSuperPumpkin = (Texture2D)Resources.Load("Gui/pets/pumpkin_evo", typeof(Texture2D));
                ImageNightmare = (Texture2D)Resources.Load("Gui/pets/nightmare", typeof(Texture2D));
                ImageSuperNightmare = (Texture2D)Resources.Load("Gui/pets/nightmare_evo", typeof(Texture2D));
                ImageGhost = (Texture2D)Resources.Load("Gui/pets/ghost", typeof(Texture2D));
                ImageSuperGhost = (Texture2D)Resources.Load("Gui/pets/ghost_evo", typeof(Texture2D));
                ImageShoot = (Texture2D)Resources.Load("Gui/ball", typeof(Texture2D));
                ImageNightmareShoot = (Texture2D)Resources.Load("Gui/anim/nightmareshot", typeof(Texture2D));
                ImageUp = (Texture2D)Resources.Load("Gui/a_up", typeof(Texture2D));
                ImageLeft = (Texture2D)Resources.Load("Gui/a_left", typeof(Texture2D));
                ImageRight = (Texture2D)Resources.Load("Gui/a_right", typeof(Texture2D));
                ImageDown = (Texture2D)Resources.Load("Gui/a_down", typeof(Texture2D));
                ImageShot = (Texture2D)Resources.Load("Gui/anim/waterbubble", typeof(Texture2D));
                ImageHeader = (Texture2D)Resources.Load("Gui/ghostdefender", typeof(Texture2D));

                Background = (Texture2D)Resources.Load("Gui/bgdefender", typeof(Texture2D));

                Player = new Element((Texture2D)Resources.Load("Gui/pets/witch_evo", typeof(Texture2D)), marginLeft, marginTop, 120, 120, Type.Player, 1, true, true);
            }

            // Drawing order sets the layering: later draws appear on top. Shots therefore cover
            // enemies, and enemy shots cover everything except the HUD.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Background);

            foreach (var asd in Enemies)
                asd.Draw();

            // Moves the Player element to the position fields and draws it. Collision checks in
            // Update read the element, so they see the position from the latest GUI pass.
            Player.Update(marginLeft, marginTop);

            foreach (var shot in AllShots)
                shot.Draw();

            foreach (var enemy in Enemies)
                enemy.Draw();

            foreach (var shot in EnemyShots)
                shot.Draw();

            GUI.Box(new Rect(Width(10), Height(10), Width(150), Height(60)), "");
            GUI.Label(new Rect(Width(15), Height(12), Width(140), Height(25)), "Points: " + Points.ToGuiText());
            GUI.Label(new Rect(Width(15), Height(40), Width(140), Height(25)), "Wave: " + CurrentWave.GuiText);

            // This is the skin's shared Label style, so the size and boldness set here carry over
            // to every later label. The reset to 16 normal below keeps the rest of the panel at
            // the regular size.
            GUIStyle bs = GUI.skin.GetStyle("Label");
            bs.fontSize = FontSize(24);
            bs.fontStyle = FontStyle.Bold;
            GUI.Label(new Rect(Width(400), Height(13), Width(200), Height(50)), ImageHeader);

            bs.fontSize = FontSize(16);
            bs.fontStyle = FontStyle.Normal;

            if (!isFlying)
            {
                int height = 260;
                // The box grows by 40 units when there is a reward to show, to make room for the
                // two reward lines. For the same reason, h moves the highscore row and the Start
                // button down by 35.
                if (CandiesReceived > 0)
                {
                    height = 300;
                }

                GUI.Box(new Rect(Width(350), Height(160), Width(300), Height(height + 20)), "");

                GUI.Label(new Rect(Width(360), Height(170), Width(240), Height(180)), "Move with wasd, arrows or the buttons on the bottom left to move the witch.\n" +
                    "You need to kill all enemies before they reach the left side. If one enemy reaches the left side or the hp of your witch is empty, you lose.");

                int h = 380;
                if (CandiesReceived > 0)
                {
                    GUI.Label(new Rect(Width(360), Height(350), Width(240), Height(30)), "You received: " + CandiesReceived.GuiText);
                    // Shows the lifetime total as it will be once this reward is banked, against
                    // the 2000 cap that EndGame enforces.
                    GUI.Label(new Rect(Width(360), Height(380), Width(300), Height(30)), "Total from event: " + (App.State.Statistic.CurrencyFromMinigame + CandiesReceived).GuiText + " / 2000");
                    GUI.Label(new Rect(Width(520), Height(350), Width(240), Height(30)), EventUi.Instance.CurrencyImage);

                    h += 35;
                }

                GUI.Label(new Rect(Width(360), Height(h + 20), Width(240), Height(30)), "Highscore: " + App.State.Statistic.GhostDefenderScore.ToGuiText());
                if (GUI.Button(new Rect(Width(510), Height(h + 20), Width(130), Height(30)), "Start Game"))
                {
                    Start();
                }
            }

            if (App.CurrentPlatform != Platform.Android)
            {
                // GUI.Button is evaluated first, so the button is always drawn. A click only
                // counts when a second has passed since the last menu action, which stops one
                // click from reopening a menu that was just closed.
                if (GUI.Button(new Rect(Width(20), Height(500), Width(120), Height(50)), "Upgrade (c)") && ManuOpenInterval > 1000)
                {
                    ManuOpenInterval = 0;
                    ShowUpgradeMenu();
                }
            }

            // The menu stays open across GUI passes through this flag until Continue or Space
            // clears it. Update returns early while the flag is set, which pauses the game.
            if (ShouldShowUpgradeMenu)
            {
                ShowUpgradeMenu();
            }
        }

        /// <summary>
        /// Draws the upgrade menu, where the witch's Exp buys her four stats. Each row's displayed
        /// cost uses the same formula as the matching Upgrade method, which does the actual check
        /// and deduction. It sets ShouldShowUpgradeMenu itself, so one call from the button keeps
        /// the menu open in later passes.
        /// </summary>
        private void ShowUpgradeMenu()
        {
            ShouldShowUpgradeMenu = true;
            GUI.Box(new Rect(Width(300), Height(160), Width(400), Height(280)), "");

            GUI.Label(new Rect(Width(320), Height(170), Width(240), Height(30)), "Exp: " + Player.Exp.GuiText);

            GUI.Label(new Rect(Width(320), Height(210), Width(240), Height(30)), "Health: " + Player.CurrentHP.GuiText);
            CDouble req = 60 * Player.MaxHp;
            if (GUI.Button(new Rect(Width(520), Height(210), Width(130), Height(30)), "Upgrade (" + req.GuiText + ")"))
            {
                UpgradeHp();
            }

            req = 50 * Player.ShootingPower;
            GUI.Label(new Rect(Width(320), Height(250), Width(240), Height(30)), "Shooting Power: " + Player.ShootingPower.GuiText);
            if (GUI.Button(new Rect(Width(520), Height(250), Width(130), Height(30)), "Upgrade (" + req.GuiText + ")"))
            {
                UpgradePower();
            }

            // The interval row is offered only while the interval is above 300 ms. Starting from
            // 1000 with the 0.8 factor, the steps are 800, 640, 512, 409.6 and 327.68, and then
            // 262.144 hides the row.
            if (Player.ShootingInterval > 300)
            {
                req = 1100 - Player.ShootingInterval;
                GUI.Label(new Rect(Width(320), Height(290), Width(240), Height(30)), "Shooting Interval: " + Player.ShootingInterval.GuiText);
                if (GUI.Button(new Rect(Width(520), Height(290), Width(130), Height(30)), "Upgrade (" + req.GuiText + ")"))
                {
                    UpgradeInterval();
                }
            }

            GUI.Label(new Rect(Width(320), Height(330), Width(240), Height(30)), "Move Speed: " + Player.Speed.ToGuiText(false));
            // The cost rises by 100 for each 0.1 of speed: 100 at speed 1, 200 at 1.1, 300 at 1.2.
            req = 100 + (Player.Speed - 1) * 1000;
            if (GUI.Button(new Rect(Width(520), Height(330), Width(130), Height(30)), "Upgrade (" + req.GuiText + ")"))
            {
                UpgradeSpeed();
            }

            // Resets the shared cooldown, so for one second neither the Upgrade button, the C key
            // nor a touch release reopens the menu.
            if (GUI.Button(new Rect(Width(420), Height(390), Width(150), Height(30)), "Continue (space)"))
            {
                ManuOpenInterval = 0;
                ShouldShowUpgradeMenu = false;
            }
        }

        /// <summary>
        /// Buys 0.1 extra move speed when Exp covers the cost. Speed multiplies only the witch's
        /// movement step at the end of Update. Without enough Exp nothing changes and a toast is
        /// shown.
        /// </summary>
        private void UpgradeSpeed()
        {
            var exp = 100 + (Player.Speed - 1) * 1000;
            if (Player.Exp >= exp)
            {
                Player.Speed += 0.1;
                Player.Exp -= exp;
            }
            else
            {
                ShowToast("Not enough exp!");
            }
        }

        /// <summary>
        /// The cost is 60 per point of current max HP: 60 Exp takes MaxHp from 1 to 2, and the next
        /// step costs 120. CurrentHP also rises by one, so the upgrade heals one point without
        /// refilling the bar.
        /// </summary>
        private void UpgradeHp()
        {
            var exp = 60 * Player.MaxHp;
            if (Player.Exp >= exp)
            {
                Player.MaxHp += 1;
                Player.CurrentHP += 1;
                Player.Exp -= exp;
            }
            else
            {
                ShowToast("Not enough exp!");
            }
        }

        /// <summary>
        /// The cost grows as the interval shrinks. At 1000 ms it costs 100 and leaves 800 ms, then
        /// 300 for 640 ms, then 460 for 512 ms.
        /// </summary>
        private void UpgradeInterval()
        {
            CDouble exp = 1100 - Player.ShootingInterval;
            if (Player.Exp >= exp)
            {
                Player.ShootingInterval *= 0.8;
                Player.Exp -= exp;
            }
            else
            {
                ShowToast("Not enough exp!");
            }
        }

        /// <summary>
        /// Adds one to ShootingPower, the damage each witch shot deals to an enemy. The cost is 50
        /// times the current power: 50, 100, 150 and so on.
        /// </summary>
        private void UpgradePower()
        {
            CDouble exp = 50 * Player.ShootingPower;
            if (Player.Exp >= exp)
            {
                Player.ShootingPower += 1;
                Player.Exp -= exp;
            }
            else
            {
                ShowToast("Not enough exp!");
            }
        }

        /// <summary>
        /// Begins a new game. It banks the previous reward, clears the wave, score, lists and menu,
        /// recreates the witch and spawns wave 1. Because the witch is rebuilt, every stat bought
        /// with Exp goes back to its default.
        /// </summary>
        public void Start()
        {
            // Banking happens here rather than in EndGame, so the reward stays visible on the
            // start panel until the player starts again. It is added to all three event counters
            // at once.
            if (CandiesReceived > 0)
            {
                App.State.Statistic.CurrencyFromMinigame += CandiesReceived;
                App.State.Statistic.EvenItems += CandiesReceived;
                App.State.Statistic.EvenItemsTotal += CandiesReceived;
                CandiesReceived = 0;
            }

            CurrentWave = 1;
            CandiesReceived = 0;
            ShouldShowUpgradeMenu = false;

            // New lists replace the old ones, so no shot or enemy from the last game remains.
            AllShots = new List<Element>();
            Enemies = new List<Element>();
            EnemyShots = new List<Element>();

            Points = 0;
            isFlying = true;

            marginTop = 200;
            marginLeft = 100;

            Player = new Element((Texture2D)Resources.Load("Gui/pets/witch_evo", typeof(Texture2D)), marginLeft, marginTop, 120, 120, Type.Player, 1, true, true);

            HitBoxes = new List<Rect>();
            HitBoxes2 = new List<Rect>();

            // Enemy movement uses fixed steps per call rather than per second, so its pace follows
            // the frame rate. vSyncCount must be 0 for Unity to honour targetFrameRate.
            if (Application.targetFrameRate != 60)
            {
                Application.targetFrameRate = 60;
                QualitySettings.vSyncCount = 0;
            }

            CreateEnemies();
        }

        /// <summary>
        /// Fills Enemies for CurrentWave. Every 10th wave is a nightmare wave, other multiples of 5
        /// are pumpkin waves, and all the rest are ghost waves. Extra enemies join as the wave
        /// number passes 5, 10, 15, 20 and 25, and HP scales with the wave number.
        /// </summary>
        private void CreateEnemies()
        {
            if (CurrentWave.ToInt() % 10 == 0)
            {
                if (CurrentWave.ToInt() == 30)
                {
                    // Wave 30 is a lone SuperNightmare with 6 × 30 = 180 HP. It spawns pumpkins
                    // itself once it falls below half HP.
                    Enemies.Add(new Element(ImageSuperNightmare, 500, 250, 120, 120, Type.SuperNightmare, (int)(6 * CurrentWave.ToInt()), true, true));
                }
                else
                {
                    // Wave 10 has one Nightmare with 40 HP and wave 20 has two with 80 HP each.
                    // From wave 40 on, a SuperNightmare joins them.
                    Enemies.Add(new Element(ImageNightmare, 500, 0, 120, 120, Type.Nightmare, (int)(4 * CurrentWave.ToInt()), true, true));
                    if (CurrentWave > 10)
                    {
                        Enemies.Add(new Element(ImageNightmare, 900, 100, 120, 120, Type.Nightmare, (int)(4 * CurrentWave.ToInt()), true, true));
                    }

                    if (CurrentWave > 20)
                    {
                        Enemies.Add(new Element(ImageSuperNightmare, 500, 250, 120, 120, Type.SuperNightmare, (int)(6 * CurrentWave.ToInt()), true, true));
                    }
                }
            }
            else if (CurrentWave.ToInt() % 5 == 0)
            {
                // Wave 5 has two pumpkins with 5 HP each. From wave 15 a SuperPumpkin with about
                // 1.5 × the wave number in HP joins, and from wave 25 a third pumpkin.
                Enemies.Add(new Element(ImagePumpkin, 700, 0, 100, 100, Type.Pumpkin, (int)(1 * CurrentWave.ToInt()), true, true));
                Enemies.Add(new Element(ImagePumpkin, 500, 0, 100, 100, Type.Pumpkin, (int)(1 * CurrentWave.ToInt()), true, true));
                if (CurrentWave > 5)
                {
                    Enemies.Add(new Element(ImageSuperPumpkin, 300, 50, 100, 100, Type.SuperPumpkin, (CurrentWave * 1.5).ToInt(), true, true));
                }

                if (CurrentWave > 15)
                {
                    Enemies.Add(new Element(ImagePumpkin, 600, 200, 100, 100, Type.Pumpkin, (int)(1 * CurrentWave.ToInt()), true, true));
                }
            }
            else
            {
                if (CurrentWave > 1)
                {
                    // Ghost HP is two thirds of the wave number, so wave 3 ghosts have 2 HP and
                    // wave 6 ghosts have 4 HP. Wave 1 has only the bottom ghost, wave 2 has two,
                    // waves 3 and up have three, and waves above 10 have four.
                    Enemies.Add(new Element(ImageGhost, 1000, 30, 100, 100, Type.Ghost, (int)(2 * CurrentWave / 3).ToInt(), true, false));
                }

                if (CurrentWave > 2)
                {
                    Enemies.Add(new Element(ImageGhost, 1000, 200, 100, 100, Type.Ghost, (int)(2 * CurrentWave / 3).ToInt(), true, false));
                }

                Enemies.Add(new Element(ImageGhost, 1000, 370, 100, 100, Type.Ghost, (int)(2 * CurrentWave / 3).ToInt(), true, false));
                if (CurrentWave > 10)
                {
                    Enemies.Add(new Element(ImageGhost, 900, 150, 100, 100, Type.Ghost, (int)(2 * CurrentWave / 3).ToInt(), true, false));
                }

                if (CurrentWave > 20)
                {
                    // Super ghosts fire, unlike plain ghosts, which are created with canShoot
                    // false. One joins above wave 20 and a second above wave 25.
                    Enemies.Add(new Element(ImageSuperGhost, 900, 300, 100, 100, Type.SuperGhost, (int)(2 * CurrentWave / 3).ToInt(), true, true));
                }

                if (CurrentWave > 25)
                {
                    Enemies.Add(new Element(ImageSuperGhost, 900, 450, 100, 100, Type.SuperGhost, (int)(2 * CurrentWave / 3).ToInt(), true, true));
                }
            }
        }

        /// <summary>
        /// Finishes the game. It stores and submits a new highscore, works out the event reward,
        /// and clears isFlying so Update stops and Show offers a restart. It is reached when the
        /// witch's HP runs out, an enemy passes the left edge, or Close is called mid-game.
        /// </summary>
        public void EndGame()
        {
            if (Points > App.State.Statistic.GhostDefenderScore)
            {
                App.State.Statistic.GhostDefenderScore = Points;
                Leaderboards.SubmitStat(LeaderBoardType.ScoreGhostDefender, App.State.Statistic.GhostDefenderScore.ToInt());
            }

            CandiesReceived = 0;
            if (UpdateStats.CurrentEvent == Events.Halloween)
            {
                // One unit per 20 points, capped so the lifetime minigame total never exceeds
                // 2000. For example, 900 points give 45, but with 1980 already earned they give
                // only 20.
                CandiesReceived = Points / 20;

                if (App.State.Statistic.CurrencyFromMinigame + CandiesReceived > 2000)
                {
                    CandiesReceived = 2000 - App.State.Statistic.CurrencyFromMinigame;
                }

                CandiesReceived.Round();

                // No minigame reward is given at all once the lifetime event total is above 10000.
                if (App.State.Statistic.EvenItemsTotal > 10000)
                {
                    CandiesReceived = 0;
                }
            }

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

        /// <summary>
        /// Tracks one finger for steering. A new touch takes over tracking, and later phases of
        /// that finger update the target point. Lifting the finger stops steering and, when the
        /// cooldown allows, opens the upgrade menu.
        /// </summary>
        public void CheckFingerTouch()
        {
            foreach (var touch in InputHelper.GetTouches())
            {
                if (touch.phase == TouchPhase.Began)
                {
                    scrollFinger = touch.fingerId;
                }
                else if (scrollFinger == touch.fingerId)
                {
                    GUIHelpers.FixedTouchDelta(touch);
                    TouchPposition = touch.position;
                    // Divides screen pixels by the platform scale to get layout units.
                    TouchLeft = TouchPposition.x / App.WidthMulti;

                    // Unity reports touch y from the bottom of the screen, while the layout
                    // measures from the top, so subtracting from 600 flips it.
                    TouchTop = 600 + TouchPposition.y / App.HeightMulti * -1;

                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        scrollFinger = -1;
                        if (ManuOpenInterval > 1000)
                        {
                            ManuOpenInterval = 0;
                            ShouldShowUpgradeMenu = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the game by the time since the last frame. The order is keys, pause checks,
        /// touch, enemy fire, enemy shots against the witch, witch shots against enemies, contact
        /// damage, enemy movement, wave change, auto-fire and finally witch movement. The hit and
        /// edge checks that end the game return at once, so later steps don't run on a finished
        /// game.
        /// </summary>
        internal void Update()
        {
            if (!IsShown)
                return;

            // msec is truncated to whole milliseconds. mul scales per-frame steps to a 15 ms
            // frame, so at 60 fps (16 ms) it is about 1.07, and a 5-unit step becomes about 5.3.
            long msec = (long)(Time.deltaTime * 1000);
            float mul = (msec / 15f);

            // This value is shared as a cooldown for the keyboard, upgrade button and touch
            // release, so a held key acts at most once per second. The number keys reset it too,
            // so holding one buys that upgrade at most once per second.
            ManuOpenInterval += msec;

            // The keys form one else-if chain, so at most one of them acts per pass, with Space
            // first and 4 last.
            if (ManuOpenInterval > 1000)
            {
                if (Input.GetKey(KeyCode.Space))
                {
                    // Space closes an open menu before doing anything else. It starts a new game
                    // only when no menu is open and no game is running.
                    if (ShouldShowUpgradeMenu)
                    {
                        ShouldShowUpgradeMenu = false;
                        ManuOpenInterval = 0;
                    }
                    else if (!isFlying)
                    {
                        Start();
                    }
                }
                else if (Input.GetKey(KeyCode.C))
                {
                    ShouldShowUpgradeMenu = true;
                }
                else if (Input.GetKey(KeyCode.Alpha1))
                {
                    ManuOpenInterval = 0;
                    UpgradeHp();
                }
                else if (Input.GetKey(KeyCode.Alpha2))
                {
                    ManuOpenInterval = 0;
                    UpgradePower();
                }
                else if (Input.GetKey(KeyCode.Alpha3))
                {
                    ManuOpenInterval = 0;
                    UpgradeInterval();
                }
                else if (Input.GetKey(KeyCode.Alpha4))
                {
                    ManuOpenInterval = 0;
                    UpgradeSpeed();
                }
            }

            // The live simulation starts here. Nothing moves when no game is running or while the
            // upgrade menu is open.
            if (!isFlying)
                return;

            if (ShouldShowUpgradeMenu)
                return;

            CheckFingerTouch();

            // Invincibility counts down by real time, for the witch here and for each enemy below.
            // GetHit ignores hits while the value is above 0.
            Player.MsInvincible -= msec;
            // An enemy spawned during the loop is held here and added after it, because adding to
            // Enemies inside its foreach would throw.
            Element eIdontKnowWhatItIsGood = null;
            foreach (var enemy in Enemies)
            {
                enemy.MsInvincible -= msec;
                enemy.ShootTimer += msec;
                bossSpecialAttackTimer += msec;
                // All enemies share the 600 ms period, but each has its own timer. The timer also
                // resets for enemies that cannot shoot.
                if(enemy.ShootTimer > ShootingInterval)
                {
                    enemy.ShootTimer = 0;
                    if (enemy.CanShoot)
                    {
                        if (enemy.Type == Type.Nightmare)
                        {
                            // A Nightmare fires three shots, from its middle, its 20% height and
                            // its 80% height. Near the left edge (x under 200) the two outer shots
                            // are flagged to fly right instead of left.
                            if (enemy.marginLeft < 200)
                            {
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.5f), 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.2f), 30, 30, Type.Shoot) { ShootToRight = true });
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.8f), 30, 30, Type.Shoot) { ShootToRight = true });
                            }
                            else
                            {
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.5f), 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.2f), 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.8f), 30, 30, Type.Shoot));
                            }
                        }
                        else if(enemy.Type == Type.SuperNightmare)
                        {
                            // Volleys alternate between halves: seven shots spaced 40 apart from y
                            // 20 to 260, then seven from 260 to 500. They are fired at the boss's
                            // x, whatever its height.
                            if(enemy.ShootUpperPart)
                            {
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 20, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 60, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 100, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 140, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 180, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 220, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 260, 30, 30, Type.Shoot));
                            }
                            else
                            {
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 260, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 300, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 340, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 380, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 420, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 460, 30, 30, Type.Shoot));
                                EnemyShots.Add(new Element(ImageNightmareShoot, enemy.marginLeft, 500, 30, 30, Type.Shoot));
                            }

                            enemy.ShootUpperPart = !enemy.ShootUpperPart;

                            // When the boss is the only enemy and under half HP, each volley adds
                            // a pumpkin at (600,150) with HP equal to the wave number. Once
                            // pumpkins exist this no longer triggers until they are gone.
                            if(Enemies.Count == 1 && enemy.CurrentHP < enemy.MaxHp / 2)
                            {
                                eIdontKnowWhatItIsGood = new Element(ImagePumpkin, 600, 150, 100, 100, Type.Pumpkin, (int)(1 * CurrentWave.ToInt()), true, true);
                            }
                        }
                        else if(enemy.Type == Type.SuperPumpkin)
                        {
                            // SuperPumpkins fire two shots, at 20% and 80% height. Every other
                            // shooter fires one shot near its middle.
                            EnemyShots.Add(new Element(ImageShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.2f), 30, 30, Type.Shoot));
                            EnemyShots.Add(new Element(ImageShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.8f), 30, 30, Type.Shoot));
                        }
                        else
                        {
                            EnemyShots.Add(new Element(ImageShoot, enemy.marginLeft, enemy.marginTop + (enemy.height * 0.44f), 30, 30, Type.Shoot));
                        }
                    }
                }

                if (bossSpecialAttackTimer > bossSpecialAttack)
                {
                    bossSpecialAttackTimer = 0;
                }
            }

            if (eIdontKnowWhatItIsGood != null)
            {
                Enemies.Add(eIdontKnowWhatItIsGood);
            }

            // Holds the last shot found past the left edge in this pass. One shot is removed per
            // frame, and the rest on later frames.
            Element remove = null;
            for (int j = 0; j < EnemyShots.Count; j++)
            {
                var shot = EnemyShots[j];
                // The hit is checked before the shot moves. GetHit returns true only when this hit
                // drops the witch to 0 HP or below.
                if (shot.Check(Player))
                {
                    if(Player.GetHit(shot.ShootingPower))
                    {
                        EndGame();
                        return;
                    }
                }

                //if clip
                if(shot.marginLeft < -50)
                {
                    remove = shot;
                }

                // Shoot adds the distance, so −5 moves the shot left. For ShootToRight shots it
                // subtracts, which moves them right.
                shot.Shoot(-5 * mul);
            }

            if (remove != null)
            {
                EnemyShots.Remove(remove);
            }

            // For each witch shot, tests every enemy, then removes the shot if it has gone off the
            // right side and otherwise moves it.
            for (int i = 0; i < AllShots.Count; i++)
            {
                var shot = AllShots[i];
                Element eIdontKnow = null;
                foreach (var enemy in Enemies)
                {
                    // A hit does not consume the shot. The enemy's 300 ms invincibility stops the
                    // same shot from dealing damage every frame while it passes through.
                    if (shot.Check(enemy))
                    {
                        if (enemy.GetHit(Player.ShootingPower))
                        {
                            // A kill gives three times the enemy's max HP as both Exp and points,
                            // so a 4 HP ghost gives 12.
                            Player.Exp += enemy.MaxHp * 3;
                            Points += enemy.MaxHp * 3;
                            eIdontKnow = enemy;
                        }
                    }

                    // Enemies that drift off the top or bottom are culled here, inside the shot
                    // loop, so culling happens only in frames that have witch shots. At most one
                    // enemy is removed per shot per frame.
                    if(eIdontKnow == null)
                    {
                        if (enemy.marginTop > 600 || enemy.marginTop < -100)
                        {
                            eIdontKnow = enemy;
                        }
                    }
                }

                if (eIdontKnow != null)
                {
                    Enemies.Remove(eIdontKnow);
                }

                // Both sides go through Width, so this compares layout x against 900. Removing the
                // shot and breaking ends this frame's shot processing, and the remaining shots
                // wait until the next frame.
                if (Width((int)shot.marginLeft) > Width(900))
                {
                    AllShots.RemoveAt(i);
                    break;
                }

                shot.Shoot(12 * mul);
            }

            // Touching an enemy hurts the witch by the enemy's ShootingPower, 1 by default, under
            // the same invincibility rule as shots.
            foreach (var enemy in Enemies)
            {
                if (enemy.Check(Player))
                {
                    if (Player.GetHit(enemy.ShootingPower))
                    {
                        EndGame();
                        return;
                    }
                }
            }

            for( int i = 0; i < Enemies.Count; i++)
            {
                var enemy = Enemies[i];

                // Any enemy that gets past x −50 on the left loses the game.
                if (enemy.marginLeft < -50)
                {
                    EndGame();
                    return;
                }

                // Enemy moves are fixed per-frame steps and are not scaled by mul. Pumpkins only
                // fall, 2 per frame, and are culled once below y 600.
                if(enemy.Type == Type.Pumpkin)
                {
                    enemy.Fall(2);
                }
                else if(enemy.Type == Type.Nightmare)
                {
                    // Nightmares patrol a loop: down until y 500, left until x 100, up until y 50,
                    // right until x 850, then down again.
                    if(enemy.MoveModus == NightmareMoveModus.Down)
                    {
                        enemy.Fall(2);
                        if(enemy.marginTop > 500)
                        {
                            enemy.MoveModus = NightmareMoveModus.Left;
                        }
                    }
                    else if(enemy.MoveModus == NightmareMoveModus.Left)
                    {
                        enemy.Move(5);
                        if(enemy.marginLeft < 100)
                        {
                            enemy.MoveModus = NightmareMoveModus.Up;
                        }
                    }
                    else if (enemy.MoveModus == NightmareMoveModus.Up)
                    {
                        enemy.Fall(-2);
                        if (enemy.marginTop < 50)
                        {
                            enemy.MoveModus = NightmareMoveModus.Right;
                        }
                    }
                    else if (enemy.MoveModus == NightmareMoveModus.Right)
                    {
                        // Move subtracts from x, so a negative distance moves the enemy right.
                        enemy.Move(-5);
                        if (enemy.marginLeft > 850)
                        {
                            enemy.MoveModus = NightmareMoveModus.Down;
                        }
                    }
                }

                else if (enemy.Type == Type.SuperPumpkin)
                {
                    // A SuperPumpkin drops at 4 per frame to y 500, then climbs at 3 per frame
                    // without stopping until it is culled above y −100.
                    if(enemy.MoveModus == NightmareMoveModus.Down)
                    {
                        enemy.Fall(4);
                        if (enemy.marginTop > 500)
                        {
                            enemy.MoveModus = NightmareMoveModus.Up;
                        }
                    }
                    else if (enemy.MoveModus == NightmareMoveModus.Up)
                    {
                        enemy.Fall(-3);
                    }
                }

                else if (enemy.Type == Type.Ghost)
                {
                    // Ghost speed starts at 1 and rises 0.05 per wave, reaching its cap of 2 at
                    // wave 20. Wave 4 ghosts move 1.2 per frame.
                    float speed = 1 + 0.05f * CurrentWave.ToFloat();
                    if (speed > 2)
                    {
                        speed = 2;
                    }

                    enemy.Move(speed);
                }
                else if (enemy.Type == Type.SuperGhost)
                {
                    // SuperGhosts bounce between y 0 and y 500 at 2 per frame while they drift
                    // left.
                    if (enemy.MoveModus == NightmareMoveModus.Down)
                    {
                        if (enemy.marginTop > 500)
                        {
                            enemy.MoveModus = NightmareMoveModus.Up;
                        }
                    }
                    else if (enemy.MoveModus == NightmareMoveModus.Up && enemy.marginTop < 0)
                    {
                        enemy.MoveModus = NightmareMoveModus.Down;
                    }

                    if (enemy.MoveModus == NightmareMoveModus.Down)
                    {
                        enemy.Fall(2);
                    }
                    else
                    {
                        enemy.Fall(-2);
                    }

                    // Starts at 0.75 plus 0.05 per wave, giving 1.8 at wave 21, and is capped at
                    // 2.5 from wave 35.
                    float speed = 0.75f + 0.05f * CurrentWave.ToFloat();
                    if (speed > 2.5)
                    {
                        speed = 2.5f;
                    }

                    enemy.Move(speed);
                }
            }

            // The next wave spawns in the same frame in which the last enemy dies.
            if (Enemies.Count == 0)
            {
                CurrentWave++;
                CreateEnemies();
            }

            if (Player.CurrentHP <= 0)
            {
                EndGame();
            }

            // Auto-fire: a new shot appears each time the accumulated time exceeds the witch's
            // interval, 1000 ms by default.
            autoshootTimer += msec;
            if (autoshootTimer > Player.ShootingInterval)
            {
                autoshootTimer = 0;
                // The shot spawns from the position fields, 100 units right of the witch's left
                // edge.
                AllShots.Add(new Element(ImageShot, marginLeft + 100, marginTop + 5, 40, 40, Type.Shoot));
            }

            // Speed scales only the witch's movement below. The shots and enemies above used mul
            // before this line.
            mul *= Player.Speed.ToFloat();

            // && binds tighter than ||, so the touch part is a single term. The witch steers left
            // only while a finger is tracked and its x is left of her point at +60.
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || PlayerMovement == Movement.left || TouchLeft < marginLeft + 60 && scrollFinger != -1)
            {
                // Bounds are checked before the step, so the witch can overshoot by one step. At x
                // 2, a 5.3 step leaves her at −3.3.
                if (marginLeft > 0)
                {
                    marginLeft -= 5 * mul;
                }
            }

            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || PlayerMovement == Movement.up || TouchTop < marginTop + 60 && scrollFinger != -1)
            {
                if (marginTop > 0)
                {
                    marginTop -= 5 * mul;
                }
            }

            if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) || PlayerMovement == Movement.right || TouchLeft > marginLeft + 60 && scrollFinger != -1)
            {
                if (marginLeft < 900)
                {
                    marginLeft += 5 * mul;
                }
            }

            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) || PlayerMovement == Movement.down || TouchTop > marginTop + 60 && scrollFinger != -1)
            {
                if (marginTop < 500)
                {
                    marginTop += 5 * mul;
                }
            }
            PlayerMovement = Movement.none;
        }

        /// <summary>
        /// One game object: the witch, an enemy or a projectile. Position and size are in layout
        /// units, measured from the top left. Exp, Speed and ShootingInterval change only on the
        /// witch, and ShootingPower is the damage an element deals, 1 by default for everything
        /// other than the witch.
        /// </summary>
        public class Element
        {
            public Texture2D Image;
            public float marginLeft;
            public float marginTop;
            public float width;
            public float height;
            public Type Type;

            public CDouble MaxHp = 1;
            public CDouble CurrentHP = 1;
            public long ShootTimer;
            public bool IsCreature;
            public bool CanShoot;
            /// <summary>
            /// ShootToRight reverses the direction in which Shoot moves. ShootUpperPart picks which
            /// half the next SuperNightmare volley covers and flips after each volley.
            /// </summary>
            public bool ShootToRight;
            public bool ShootUpperPart;

            /// <summary>
            /// Milliseconds during which GetHit ignores damage. Each hit sets it to 500 for the
            /// witch and 300 for anything else, and Update counts it down.
            /// </summary>
            public float MsInvincible;

            public CDouble Speed = 1;
            public CDouble Level = 1;

            public CDouble Exp = 0;

            public CDouble ShootingPower = 1;
            public CDouble ShootingInterval = 1000;

            /// <summary>
            /// Movement phase used by Nightmares, SuperPumpkins and SuperGhosts; all of them start
            /// out moving down.
            /// </summary>
            public NightmareMoveModus MoveModus = NightmareMoveModus.Down;

            public Element()
            {

            }
            /// <summary>
            /// Both HP values start at hp. isCreature turns on the HP bar in Draw, and canShoot
            /// lets the enemy fire.
            /// </summary>
            public Element(Texture2D Image, float marginLeft, float marginTop, float width, float height, Type type, int hp = 1, bool isCreature = false, bool canShoot = false)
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
                return marginTop + height / 2;
            }

            public float GetCenterWidth()
            {
                return marginLeft + width / 2;
            }

            /// <summary>
            /// Tests overlap between shrunken boxes of this element and the other one. Against the
            /// witch, only her middle fifth in each axis counts (40% to 60%), which makes her a
            /// small target. Against anything else, the other box spans 30% to 70% across and 20%
            /// to 80% down. This element always uses 20% to 80%.
            /// </summary>
            public bool Check(Element element)
            {
                if (element.Type == Type.Player)
                {
                        // Worked case: a 30×30 shot at (200,200) spans 206–224 across. The witch
                        // at (100,200) spans 148–172 across, so neither of her edges lies inside
                        // the shot's range and there is no hit.
                        float eUp = element.marginTop + element.height * 0.4f;
                        float eLeft = element.marginLeft + element.width * 0.4f;
                        float eRight = element.marginLeft + element.width * 0.6f;
                        float eDown = element.marginTop + element.height * 0.6f;

                        float up = marginTop + height * 0.2f;
                        float left = marginLeft + width * 0.2f;
                        float right = marginLeft + width * 0.8f;
                        float down = marginTop + height * 0.8f;

                        //Left and Right check.
                        if (eLeft < right && eLeft > left || eRight < right && eRight > left)
                        {
                            //Up down
                            if (eDown > down && eUp < up || eUp < down && eUp > up || down > eDown && up < eDown)
                            {
                                return true;
                            }
                        }
                        return false;
                    
                }

                // Horizontally, one of the other box's edges must lie strictly inside this box.
                // Vertically, the other box must span this box or have its top or bottom inside
                // it. For a 40×40 shot at (300,200) against a ghost at (290,170), the ghost's x
                // 320 lies within 308–332, and its 190–250 spans 208–232, so the shot hits.
                float eUp1 = element.marginTop + element.height * 0.2f;
                float eLeft1 = element.marginLeft + element.width * 0.3f;
                float eRight1 = element.marginLeft + element.width * 0.7f;
                float eDown1 = element.marginTop + element.height * 0.8f;

                float up1 = marginTop + height * 0.2f;
                float left1 = marginLeft + width * 0.2f;
                float right1 = marginLeft + width * 0.8f;
                float down1 = marginTop + height * 0.8f;

                //Left and Right check.
                if (eLeft1 < right1 && eLeft1 > left1 || eRight1 < right1 && eRight1 > left1)
                {
                    //Up down
                    if (eDown1 > down1 && eUp1 < up1 || eUp1 < down1 &&  eUp1 > up1 ||  down1 > eDown1 && up1 < eDown1)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Moves along x by the distance, or against it when ShootToRight is set.
            /// </summary>
            public void Shoot(float distance)
            {
                if (ShootToRight)
                {
                    marginLeft -= distance;
                }
                else
                {
                    marginLeft += distance;
                }
            }

            public void ShootDown(float distance)
            {
                marginTop += distance;
            }

            /// <summary>
            /// Fall moves down for positive distances and up for negative ones, while Move shifts
            /// left by its distance.
            /// </summary>
            public void Fall(float distance)
            {
                marginTop += distance;
            }

            internal void Move(float distance)
            {
                marginLeft -= distance;
            }

            /// <summary>
            /// Applies damage only when the element is not invincible, then starts a 500 ms window
            /// for the witch or a 300 ms window for anything else. It returns true only for the hit
            /// that takes HP to 0 or below; hits during the window return false and change nothing.
            /// </summary>
            public bool GetHit(CDouble power)
            {
                if (MsInvincible <= 0)
                {
                    CurrentHP -= power;
                    if (Type == Type.Player)
                    {
                        MsInvincible = 500;
                    }
                    else
                    {
                        MsInvincible = 300;
                    }

                    return CurrentHP <= 0;
                }

                return false;
            }

            /// <summary>
            /// Used for the witch. It takes its position from the caller, draws the image as a
            /// label, and always shows the HP bar 30 units right of and 10 units above its corner.
            /// </summary>
            public void Update(float marginLeft, float marginTop)
            {
                this.marginLeft = marginLeft;
                this.marginTop = marginTop;

                GUI.Label(new Rect(Width(marginLeft), Height(marginTop), Width(width), Height(height)), Image);

                // Fraction of HP left; for example, 3 of 4 HP gives 0.75.
                double hp = CurrentHP.Double / MaxHp.Double;
                GuiBase.CreateBossHPBar((int)marginLeft + 30, (int)marginTop - 10, width * 0.5f, 20, hp, CurrentHP.GuiText + " / " + MaxHp.GuiText);

            }

            /// <summary>
            /// Used for enemies and shots. Only creatures get the HP bar.
            /// </summary>
            public void Draw()
            {
                GUI.DrawTexture(new Rect(Width(marginLeft), Height(marginTop), Width(width), Height(height)), Image);

                if (IsCreature)
                {
                    double hp = CurrentHP.Double / MaxHp.Double;
                    GuiBase.CreateBossHPBar((int)marginLeft + 30, (int)marginTop - 10, width * 0.5f, 20, hp, CurrentHP.GuiText + " / " + MaxHp.GuiText);
                }
            }
        }

        /// <summary>
        /// The kind of an Element. It drives the shooting and movement branches in Update and the
        /// witch case in Check, and Shoot marks every projectile.
        /// </summary>
        public enum Type
        {
            None,
            Shoot,
            Player,
            Ghost,
            Pumpkin,
            Nightmare,
            SuperNightmare,
            SuperGhost,
            SuperPumpkin
        }

        /// <summary>
        /// Phases of the movement state machines. Only Nightmares use Left and Right.
        /// </summary>
        public enum NightmareMoveModus
        {
            Left,
            Down,
            Up,
            Right
        }

        public static string[] ToolbarStrings = {
            "1",
            "2",
            "3",
            "4"
        };

        public static Texture2D ImageBox2 = null;
        public static Texture2D ImageBox = null;
    }
}
