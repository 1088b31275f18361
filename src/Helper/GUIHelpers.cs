using UnityEngine;

namespace Assets.Scripts.Helper
{
    public static class GUIHelpers
    {
        /// <summary>
        /// The position of a touch on the 960 x 600 layout, y counted from the top.
        /// </summary>
        public static Vector2 FixedTouchDelta(Touch touch)
        {
            return new Vector2(touch.position.x / Data.App.WidthMulti, 600f - touch.position.y / Data.App.HeightMulti);
        }
    }
}
