using System;
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Dungeons;
using Assets.Scripts.Helper;
using Assets.Scripts.PetVillage;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// Shared helpers of the screens. Positions are given in the 960 x 600 reference layout and
    /// scaled by App's multipliers. The messages (toasts, a dialog, a number input, a big message
    /// and a tooltip) are queued by the static calls and drawn over the page by DrawMessages.
    /// </summary>
    public class GuiBase
    {
        public static Texture2D progressBg = Load("Gui/progress_bg");
        public static Texture2D progressFgBlue = Load("Gui/progress_fg_blue");
        public static Texture2D progressFgGreen = Load("Gui/progress_fg_green");
        public static Texture2D progressFgRed = Load("Gui/progress_fg_red");
        public static Texture2D ImgNeutral = Load("Gui/elements/neutral");
        public static Texture2D ImgFire = Load("Gui/elements/fire");
        public static Texture2D ImgWater = Load("Gui/elements/water");
        public static Texture2D ImgEarth = Load("Gui/elements/earth");
        public static Texture2D ImgWind = Load("Gui/elements/wind");
        public static Texture2D ImgAll = Load("Gui/elements/all");
        public static Texture2D PetStones = Load("Gui/pets/pet_stones");
        public static Texture2D DailyPack;

        /// <summary>
        /// What the last popup showed: an equip just made, an item or a statue just got.
        /// </summary>
        public static PetEquip FinishedEquip;
        public static Item ItemToShow;
        public static Statue StatueToDisplay;

        /// <summary>
        /// The foods in the order of the feed toolbar.
        /// </summary>
        public enum FoodType
        {
            Free,
            Puny,
            Strong,
            Mighty,
            Chocolate
        }

        public static Color FontColorProgressbar { get; set; } = Color.white;
        public static GUIStyle LabelStyle = new GUIStyle();

        /// <summary>
        /// Set while a dialog is drawn on the left half of the screen.
        /// </summary>
        public static bool LeftDialogIsShowing;

        private const float ToastSeconds = 3;
        private static readonly List<string> Toasts = new List<string>();
        private static float toastTimeLeft;

        private static string dialogTitle, dialogText, dialogYesText, dialogNoText;
        private static Action dialogYes, dialogNo;
        private static bool dialogShowing, dialogWide;

        private static string numberTitle, numberText;
        private static CDouble numberMax;
        private static Action<BigDouble> numberOk;
        private static bool numberShowing, numberDecimals;

        private static string bigMessage;
        private static string toolTip;

        private static Texture2D Load(string path)
        {
            return (Texture2D) Resources.Load(path, typeof(Texture2D));
        }

        public static float Width(float px)
        {
            return px * App.WidthMulti;
        }

        public static float Height(float px)
        {
            return px * App.HeightMulti;
        }

        public static int FontSize(int px)
        {
            return (int) (px * App.HeightMulti);
        }

        /// <summary>
        /// Opens a scroll view; the caller closes it with GUI.EndScrollView().
        /// </summary>
        public static Vector2 TouchScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return GUI.BeginScrollView(position, scrollPosition, viewRect);
        }

        public static void ShowToast(string text)
        {
            Toasts.Add(text);
            toastTimeLeft = ToastSeconds;
        }

        /// <summary>
        /// Asks a question; the chosen button closes the dialog and runs its action. A left dialog
        /// is drawn on the left half of the screen, a wide one over the whole width.
        /// </summary>
        public static void ShowDialog(string title, string text, Action yes, Action no = null, string yesText = "Yes",
            string noText = "No", bool left = false, bool wide = false)
        {
            dialogTitle = title;
            dialogText = text;
            dialogYes = yes;
            dialogNo = no;
            dialogYesText = yesText;
            dialogNoText = noText;
            LeftDialogIsShowing = left;
            dialogWide = wide;
            dialogShowing = true;
        }

        public static void CloseDialog()
        {
            dialogShowing = false;
            LeftDialogIsShowing = false;
        }

        /// <summary>
        /// Asks for a number from 0 to max; OK hands it on, whole unless decimals are allowed.
        /// </summary>
        public static void ShowNumberInput(string title, CDouble current, CDouble max, Action<BigDouble> onOk, bool decimalsAllowed = false)
        {
            numberTitle = title;
            numberText = current.ToString();
            numberMax = max;
            numberOk = onOk;
            numberDecimals = decimalsAllowed;
            numberShowing = true;
        }

        public static void ShowBigMessage(string text)
        {
            bigMessage = text;
        }

        /// <summary>
        /// A tooltip for this frame, drawn like the one of the control under the mouse.
        /// </summary>
        public static void ShowToolTip(string text)
        {
            toolTip = text;
        }

        /// <summary>
        /// A bar filled to percent (0 to 1) with the text on it and the tooltip on hover.
        /// </summary>
        public static void CreateProgressBar(int left, int top, float width, float height, double percent, string text,
            string tooltip, Texture2D background = null, Texture2D foreground = null)
        {
            percent = double.IsNaN(percent) ? 0 : Math.Clamp(percent, 0, 1);
            GUI.DrawTexture(new Rect(Width(left), Height(top), Width(width), Height(height)), background ?? progressBg);
            GUI.DrawTexture(new Rect(Width(left), Height(top), Width(width * (float) percent), Height(height)), foreground ?? progressFgBlue);
            GUIStyle style = new GUIStyle(GUI.skin.label) { alignment = TextAnchor.MiddleCenter };
            style.normal.textColor = FontColorProgressbar;
            GUI.Label(new Rect(Width(left), Height(top), Width(width), Height(height)), new GUIContent(text, tooltip), style);
        }

        /// <summary>
        /// A row with the name on the left and the bar with the inner text beside it.
        /// </summary>
        public static void CreateProgressBar(int top, double percent, string name, string innerText, Texture2D background, Texture2D foreground)
        {
            GUI.Label(new Rect(Width(10), Height(top), Width(190), Height(30)), name);
            CreateProgressBar(200, top, 400, 30, percent, innerText, "", background, foreground);
        }

        public static void CreateBossHPBar(int left, int top, float width, int height, double percent, string text)
        {
            CreateProgressBar(left, top, width, height, percent, text, "", progressBg, progressFgRed);
        }

        public static Texture2D MakeTex(int width, int height, Color color)
        {
            return new Texture2D(width, height);
        }

        /// <summary>
        /// The element's picture; mixed (or All) shows the picture of all elements.
        /// </summary>
        public static Texture2D GetElementImage(Elements element, bool mixed = false)
        {
            if (mixed || element == Elements.All)
            {
                return ImgAll;
            }

            switch (element)
            {
                case Elements.Fire:
                    return ImgFire;
                case Elements.Water:
                    return ImgWater;
                case Elements.Earth:
                    return ImgEarth;
                case Elements.Wind:
                    return ImgWind;
                default:
                    return ImgNeutral;
            }
        }

        /// <summary>
        /// Feeds each pet full with the food chosen: free food fills a pet for 8 hours, puny food
        /// for 12, strong for 16, mighty for 20 and chocolate for 24; a pet that is not full yet
        /// eats one portion of the paid foods, while there are some left.
        /// </summary>
        public static void FeedPets(List<Pet> pets, FoodType food)
        {
            Ext ext = App.State.Ext;
            CDouble full = (8 + 4 * (int) food) * 3600000L;
            foreach (Pet pet in pets)
            {
                if (pet.FeedTimer >= full)
                {
                    continue;
                }

                switch (food)
                {
                    case FoodType.Puny when ext.PunyFood >= 1:
                        ext.PunyFood -= 1;
                        break;
                    case FoodType.Strong when ext.StrongFood >= 1:
                        ext.StrongFood -= 1;
                        break;
                    case FoodType.Mighty when ext.MightyFood >= 1:
                        ext.MightyFood -= 1;
                        break;
                    case FoodType.Chocolate when ext.Chocolate >= 1:
                        ext.Chocolate -= 1;
                        break;
                    case FoodType.Free:
                        break;
                    default:
                        ShowToast("Not enough food for all pets.");
                        return;
                }

                pet.FeedTimer = full;
            }
        }

        /// <summary>
        /// How an element fights: an enemy deals damage of its element, and a pet's value of that
        /// element lowers it.
        /// </summary>
        public static string GetElementDescription(Elements element)
        {
            if (element == Elements.Neutral)
            {
                return "Neutral enemies attack with the element your pets resist least.";
            }

            string name = element.ToString().ToLower();
            return element + " enemies deal " + name + " damage, and the " + name + " value of your pets lowers it.";
        }

        /// <summary>
        /// Draws the queued toasts; they vanish together a few seconds after the last one came.
        /// </summary>
        public static void showToast()
        {
            toastTimeLeft -= Time.deltaTime;
            if (toastTimeLeft <= 0)
            {
                Toasts.Clear();
            }

            for (int i = 0; i < Toasts.Count; i++)
            {
                GUI.Box(new Rect(Width(280), Height(540 - 40 * (Toasts.Count - 1 - i)), Width(400), Height(35)), Toasts[i]);
            }
        }

        /// <summary>
        /// Draws the queued messages over the page: the tooltip, the toasts, then the dialog, the
        /// number input and the big message, each with its buttons.
        /// </summary>
        public static void DrawMessages()
        {
            string tip = string.IsNullOrEmpty(toolTip) ? GUI.tooltip : toolTip;
            toolTip = null;
            if (tip != null && tip.StartsWith("AdvEquip|"))
            {
                Adv.InventoryUi.Instance.SetEquipToShow(tip);
                Adv.InventoryUi.Instance.CompareEquip();
            }
            else if (!string.IsNullOrEmpty(tip))
            {
                // "lowerText" splits a tooltip into its upper part and a lower part drawn beneath it.
                string[] sections = tip.Split("lowerText");
                GUI.Box(new Rect(Width(600), Height(350), Width(350), Height(160)), sections[0]);
                if (sections.Length > 1)
                {
                    GUI.Box(new Rect(Width(600), Height(515), Width(350), Height(55)), sections[1]);
                }
            }

            showToast();
            if (FinishedEquip != null)
            {
                Dungeons.DungeonCraftingUi.ShowFinishedEquip();
            }

            if (dialogShowing)
            {
                float left = LeftDialogIsShowing ? 10 : dialogWide ? 30 : 230;
                float width = LeftDialogIsShowing ? 460 : dialogWide ? 900 : 500;
                GUI.Box(new Rect(Width(left), Height(150), Width(width), Height(250)), dialogTitle);
                GUI.Label(new Rect(Width(left + 20), Height(180), Width(width - 40), Height(160)), dialogText);
                if (GUI.Button(new Rect(Width(left + width / 2 - 160), Height(350), Width(150), Height(35)), dialogYesText))
                {
                    CloseDialog();
                    dialogYes?.Invoke();
                }

                if (GUI.Button(new Rect(Width(left + width / 2 + 10), Height(350), Width(150), Height(35)), dialogNoText))
                {
                    CloseDialog();
                    dialogNo?.Invoke();
                }
            }

            if (numberShowing)
            {
                GUI.Box(new Rect(Width(280), Height(200), Width(400), Height(160)), numberTitle);
                numberText = GUI.TextField(new Rect(Width(300), Height(240), Width(360), Height(30)), numberText, Gui.ChosenSkin.textField);
                GUI.Label(new Rect(Width(300), Height(275), Width(360), Height(25)), "0 to " + numberMax.GuiText);
                if (GUI.Button(new Rect(Width(300), Height(310), Width(170), Height(35)), "OK"))
                {
                    numberShowing = false;
                    double number = Check.MinMax(numberText.StringToDouble(), 0, numberMax.Double);
                    numberOk(new BigDouble(numberDecimals ? number : Math.Floor(number)));
                }

                if (GUI.Button(new Rect(Width(490), Height(310), Width(170), Height(35)), "Cancel"))
                {
                    numberShowing = false;
                }
            }

            if (bigMessage != null)
            {
                GUI.Box(new Rect(Width(130), Height(100), Width(700), Height(380)), "");
                GUI.Label(new Rect(Width(150), Height(120), Width(660), Height(300)), bigMessage);
                if (GUI.Button(new Rect(Width(405), Height(430), Width(150), Height(35)), "OK"))
                {
                    bigMessage = null;
                }
            }
        }
    }
}
