using UnityEngine;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Touch input. Without a touch screen a mouse click stands for a touch that begins, and the
    /// touch ends at the next read.
    /// </summary>
    public static class InputHelper
    {
        private static bool touching;

        public static Touch[] GetTouches()
        {
            if (Input.GetMouseButtonDown(0))
            {
                touching = true;
                return new[] { new Touch { phase = TouchPhase.Began, position = Input.mousePosition } };
            }

            if (touching)
            {
                touching = false;
                return new[] { new Touch { phase = TouchPhase.Ended, position = Input.mousePosition } };
            }

            return new Touch[0];
        }
    }
}
