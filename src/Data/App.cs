using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Holds the running game and the start settings. All layout is made for a 960 x 600 screen and
    /// scaled per axis by WidthMulti and HeightMulti.
    /// </summary>
    public static class App
    {
        public static GameState State;
        public static Platform CurrentPlatform;
        public static float WidthMulti = 1;
        public static float HeightMulti = 1;
        public static bool EnableOfflineCalc = true;
        public static bool SyncWithOnlineSave;

        public static void UpdateResolutionInfo()
        {
            WidthMulti = Screen.width / 960f;
            HeightMulti = Screen.height / 600f;
        }

        /// <summary>
        /// Starts a new game.
        /// </summary>
        public static void Init(bool loadSave)
        {
            State = new GameState();
        }

        public static void OpenWebsite(string url)
        {
            Application.OpenURL(url);
        }
    }
}
