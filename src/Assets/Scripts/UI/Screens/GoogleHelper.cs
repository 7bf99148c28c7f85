using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace aldetor.ui
{
    /// <summary>
    /// Google Play Games state for the settings overlay. GPGS exists on Android only; it is available once the
    /// platform has been activated (StartupScreen marks that with the "GPGS_INIT" state), otherwise FixGPGS activates it.
    /// </summary>
    public static class GoogleHelper
    {
        private const string InitState = "GPGS_INIT";

        public static bool IsGPGSAvailable()
        {
            return Application.platform == RuntimePlatform.Android && GameContext.Instance.ReadStateBool(InitState, false);
        }

        public static bool IsGPGSFixable()
        {
            return Application.platform == RuntimePlatform.Android && !IsGPGSAvailable();
        }

        public static void FixGPGS()
        {
            PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
            PlayGamesPlatform.Activate();
            GameContext.Instance.SetState(InitState, true);
        }
    }
}
