// Stand-in for the outside services App reaches: ads (never available), Kongregate badges (not
// loaded, so nothing is sent), the online save (there is no server: the local save is used) and
// the patron list (no server: empty).
using System.Collections.Generic;
using Assets.Scripts.Helper;

namespace Assets.Scripts.Data
{
    public static partial class App
    {
        public static bool CanShowAds => false;

        /// <summary>
        /// Asks for the online save at the next start; without a server the local save is loaded.
        /// </summary>
        public static bool GetOnlineSave;

        public static List<string> PatreonGodNames = new List<string>();
        public static int T4Patreons;

        public static void SubmitKongBadgeStats()
        {
            if (Kong.APILoaded)
            {
                Log.Info("Kongregate badges submitted.");
            }
        }
    }
}
