/*
 * Draws the start screen with Unity's immediate-mode GUI. Start sets the frame rate and platform
 * and loads banner textures into static fields, then OnGUI redraws the whole layout on every GUI
 * event. Positions and sizes are written in pixels of a fixed reference layout and passed through
 * Width, Height or FontSize, which multiply by factors that App.UpdateResolutionInfo refreshes at
 * the start of each OnGUI. Pressing Play initializes App and loads the scene at build index 1
 * synchronously.
 */
using System.Collections;
using Assets.Scripts.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
    public class Init : MonoBehaviour
    {
        /// <summary>
        /// Static, so the scroll offset survives from one OnGUI call to the next.
        /// </summary>
        private static Vector2 scrollPosition = Vector2.zero;
        public GUISkin customSkin;

        /// <summary>
        /// Loaded once in Start; OnGUI checks only Logo for null, while the button styles take the
        /// other textures as backgrounds as they are.
        /// </summary>
        private static Texture2D Logo,
            LogoGooglePlay,
            LogoGooglePlayPressed,
            Discord,
            DiscordPressed;

        private void Awake()
        {
        }

        private void Start()
        {
            Application.targetFrameRate = 30;

            // Set without condition, so the Android branches in OnGUI do not run: the Play button
            // keeps its smaller size and the store button is drawn.
            App.CurrentPlatform = Platform.Steam;

            Logo = (Texture2D) Resources.Load("logo", typeof(Texture2D));
            LogoGooglePlay = (Texture2D) Resources.Load("Gui/logoGooglePlay", typeof(Texture2D));
            LogoGooglePlayPressed = (Texture2D) Resources.Load("Gui/logoGooglePlayPressed", typeof(Texture2D));
            Discord = (Texture2D) Resources.Load("Gui/discord_banner", typeof(Texture2D));
            DiscordPressed = (Texture2D) Resources.Load("Gui/discord_banner_pressed", typeof(Texture2D));
        }

        /// <summary>
        /// Scales a reference-layout value, e.g. 20 with a HeightMulti of 1.5 gives 30.
        /// </summary>
        public static float Height(int px)
        {
            return px * App.HeightMulti;
        }

        public static float Width(int px)
        {
            return px * App.WidthMulti;
        }

        public static int FontSize(int px)
        {
            // Truncates toward zero, e.g. 13 with a multiplier of 1.5 gives 19.5, stored as 19.
            return (int) (px * App.HeightMulti);
        }

        private IEnumerator LoadGameAsync()
        {
            AsyncOperation async = SceneManager.LoadSceneAsync(1);
            yield return async;
            Log.Info("Loading complete");
        }

        private void OnGUI()
        {
            // Must run before any Width or Height call in this pass so the scale matches the
            // current screen size.
            App.UpdateResolutionInfo();

            if (customSkin != null)
            {
                GUI.skin = customSkin;
            }


            // GetStyle hands back the skin's own style object, so these settings apply to every
            // later control drawn with it and are set again on each event.
            GUIStyle buttonStyle = GUI.skin.GetStyle("Button");
            buttonStyle.fontSize = FontSize(14);
            buttonStyle.alignment = TextAnchor.MiddleCenter;

            GUIStyle labelStyle = GUI.skin.GetStyle("Label");
            labelStyle.fontSize = FontSize(13);
            labelStyle.alignment = TextAnchor.UpperLeft;
            labelStyle.fontStyle = FontStyle.Normal;
            labelStyle.normal.textColor = Color.white;


            GUI.skin.GetStyle("verticalscrollbar").fixedWidth = Height(15);
            GUI.skin.GetStyle("verticalscrollbarthumb").fixedWidth = Height(15);

            GUI.BeginGroup(new Rect(0, 0, Screen.width, Screen.height));

            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");


            if (Logo != null)
            {
                GUI.DrawTexture(new Rect(Width(340), Height(20), Width(400), Height(40)), Logo);
            }


            string labelText =
                "This game offers an online save which saves automatically once every 15 minutes. If you somehow lose your save, please load online before the 15 minutes are over.\n" +
                "Be careful if you switch your online save between platforms and make sure you have the same version on any platform or you might lose something!\n" +
                "If you have trouble and don't understand something in the game, in Other -> FAQ is some info and a short tutorial about the game.";


            GUI.Label(new Rect(Width(110), Height(80), Width(540), Height(110)), labelText);

            // The label font is raised only after the intro text is drawn, so the size change
            // affects the version text and its CalcHeight measurement below.
            labelStyle.fontSize = FontSize(14);

            Rect playRect = new Rect(Width(380), Height(530), Width(150), Height(30));
            if (App.CurrentPlatform == Platform.Android)
            {
                buttonStyle.fontSize = FontSize(18);
                playRect = new Rect(Width(380), Height(530), Width(200), Height(50));
            }

            if (GUI.Button(playRect, "Play"))
            {
                App.Init(true);
                SceneManager.LoadScene(1);
            }


            GUIStyle toggleStyle = GUI.skin.GetStyle("toggle");
            toggleStyle.fontSize = FontSize(14);
            toggleStyle.fixedWidth = Width(50);
            toggleStyle.fixedHeight = Height(22);
            // Moves the toggle's text to the right of its fixed-width box so the two do not
            // overlap.
            toggleStyle.contentOffset = new Vector2(Width(60), 0);


            // GUI.Toggle returns the possibly changed value, and writing it back to App keeps the
            // setting there rather than in this screen.
            App.EnableOfflineCalc = GUI.Toggle(new Rect(Width(110), Height(520), Width(260), Height(25)),
                App.EnableOfflineCalc,
                new GUIContent("Enable Offline progress", "If this is off, no offline calculation will be added."));

            App.SyncWithOnlineSave = GUI.Toggle(new Rect(Width(110), Height(555), Width(260), Height(25)),
                App.SyncWithOnlineSave,
                new GUIContent("Sync with online save",
                    "If this is off, the online save will be compared with your offline save and the newest will be loaded."));


            if (App.CurrentPlatform != Platform.Android)
            {
                GUIStyle googlePlayStyle = new GUIStyle();
                googlePlayStyle.normal.background = LogoGooglePlay;
                googlePlayStyle.hover.background = LogoGooglePlayPressed;
                googlePlayStyle.active.background = LogoGooglePlayPressed;


                if (GUI.Button(new Rect(Width(665), Height(135), Width(170), Height(50)), "", googlePlayStyle))
                {
                    App.OpenWebsite("https://play.google.com/store/apps/details?id=de.zenrenix.itrtg");
                }
            }

            // Loaded and read on every GUI event, not cached like the textures.
            TextAsset versionsInfo = (TextAsset) Resources.Load("versions_info");
            string versionsInfoString = versionsInfo.text;

            GUIStyle textAreaStyle = new GUIStyle();
            textAreaStyle.richText = true;
            // Measures the wrapped text at the scaled width of 710 with the 14-size label font.
            // The result is already in screen pixels, so it is used as the content height without
            // Height().
            int viewHeight = (int) labelStyle.CalcHeight(new GUIContent(versionsInfoString), Width(710));
            int posY = 200;

            // The content rect starts at Height(posY), the same y as the label below, so the text
            // begins at the top of the scrollable area. The matching GUI.EndScrollView follows the
            // label.
            scrollPosition = Gui.GuiBase.TouchScrollView(new Rect(Width(0), Height(posY), Width(850), Height(310)),
                scrollPosition, new Rect(0, Height(posY), Width(800), viewHeight));

            GUI.Label(new Rect(Width(110), Height(posY), Width(710), viewHeight), new GUIContent(versionsInfoString));

            GUI.EndScrollView();


            GUIStyle discordStyle = new GUIStyle();
            discordStyle.normal.background = Discord;
            discordStyle.hover.background = DiscordPressed;
            discordStyle.active.background = DiscordPressed;
            if (GUI.Button(new Rect(Width(665), Height(75), Width(170), Height(50)), "", discordStyle))
            {
                App.OpenWebsite("https://discord.gg/r2u6VNU");
            }


            // Closes the group opened before the background box; Begin and End calls must stay
            // paired.
            GUI.EndGroup();
        }
    }
}
