using Assets.Scripts.Data;
using UnityEngine;

namespace Assets.Scripts.Gui
{
    /// <summary>
    /// Shared helpers of the screens. Positions are given in the 960 x 600 reference layout and
    /// scaled by App's multipliers.
    /// </summary>
    public class GuiBase
    {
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
    }
}
