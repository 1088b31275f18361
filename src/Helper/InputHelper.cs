using UnityEngine;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// Touch input. This build has no touch screen, so there are never touches.
    /// </summary>
    public static class InputHelper
    {
        public static Touch[] GetTouches()
        {
            return new Touch[0];
        }
    }
}
