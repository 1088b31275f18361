using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// The look shared by all screens.
    /// </summary>
    public static class Gui
    {
        public static GUISkin ChosenSkin = new GUISkin();
        public static Color MainColor = new Color32(255, 255, 255, 255);
    }
}
