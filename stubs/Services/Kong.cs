// Stand-in for the Kongregate API and its ads. The API is not loaded here: the player is a guest
// and no ad is ever available.
namespace Assets.Scripts.Helper
{
    public static class Kong
    {
        public static bool APILoaded => false;
        public static bool IsGuest => true;
        public static string UserId => "";
        public static string GameToken => "";

        public static void ShowIncentivizedAd()
        {
            Log.Info("Ads: no ad is available.");
        }
    }
}
