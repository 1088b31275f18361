using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The player's avatar picture, chosen by the avatar's gender.
    /// </summary>
    public static class HeroImage
    {
        public static Texture2D DefaultAva = (Texture2D) Resources.Load("Gui/avatar/male", typeof(Texture2D));
        private static Texture2D image = DefaultAva;

        /// <summary>
        /// Set while the shop's buy dialog is open over the avatar.
        /// </summary>
        public static bool ShowDialogBuy;

        /// <summary>
        /// Loads the picture of the avatar's gender; until a gender is chosen it asks for one.
        /// </summary>
        public static void Init(bool askGender)
        {
            Avatar avatar = App.State.Avatar;
            image = (Texture2D) Resources.Load(avatar.IsFemale ? "Gui/avatar/female" : "Gui/avatar/male", typeof(Texture2D));
            if (askGender && !avatar.GenderChosen)
            {
                GuiBase.ShowDialog("Your avatar", "Choose the gender of your avatar.", () => SetGender(false), () => SetGender(true), "Male", "Female");
            }
        }

        private static void SetGender(bool female)
        {
            App.State.Avatar.IsFemale = female;
            App.State.Avatar.GenderChosen = true;
            Init(false);
        }

        public static void ShowImage(int left, int top, int size)
        {
            GUI.DrawTexture(new Rect(GuiBase.Width(left), GuiBase.Height(top), GuiBase.Width(size), GuiBase.Height(size)), image);
        }
    }
}
