using UnityEngine;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Touch input. Without a touch screen a mouse click stands for a touch that begins.
    /// </summary>
    public static class InputHelper
    {
        public static Touch[] GetTouches()
        {
            if (Input.GetMouseButtonDown(0))
            {
                return new[] { new Touch { phase = TouchPhase.Began, position = Input.mousePosition } };
            }

            return new Touch[0];
        }
    }
}
