// Stand-in for the platform store. No store is reachable here: prices are not known, and no
// purchase completes (every purchase answers unpaid), so nothing is ever granted.
using Assets.Scripts.Data;

namespace Assets.Scripts.Helper
{
    public static class Purchases
    {
        public static string GetPriceText(Purchase purchase, bool kongFormat)
        {
            return "(store not available)";
        }
    }

    public static class SteamHelper
    {
        public static long TimerSinceStarted;

        public static void PurchaseItem(Purchase purchase)
        {
            Log.Info("Store: the purchase of " + purchase + " was not paid.");
        }
    }
}
