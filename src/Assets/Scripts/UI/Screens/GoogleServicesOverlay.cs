/*
 * Overlay for Google Play Games services. It shows one of three panels according to whether GPGS
 * is available, fixable or unavailable, and toggles the account buttons by the Social local user's
 * sign-in state. Sign-in and sign-out store the auto-login choice locally and refresh the buttons.
 * FadeIn and FadeOut ease one value between 0 and 1 that drives the backdrop alpha, popup alpha
 * and popup scale in Update.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using aldetor.util;
using GooglePlayGames;

namespace aldetor.ui
{
    public class GoogleServicesOverlay : IScreen
    {
        public Transform GoogleAvailable;
        public Transform GoogleFixable;
        public Transform GoogleUnavailable;

        public Button SignInButton;
        public Button SignOutButton;

        public Button LeaderboardButton;
        public Button AchievementButton;

        public Button CloseButton;

        public Button FixGPGSButton;

        public RectTransform PopupTransform;

        [Header("Animation")]
        public float FadeTime;
        public SplineEasing FadeInEasing;
        public SplineEasing FadeOutEasing;

        private Action animEndedCallback;
        private ValueEasing alphaEasing;
        private CanvasGroup canvasGroup;
        private CanvasGroup popupCanvasGroup;

        void updateButtons()
        {
            // The panels are mutually exclusive: available takes priority over fixable, and
            // unavailable shows only when neither holds.
            bool isGpgsAvailable = GoogleHelper.IsGPGSAvailable();
            bool isGpgsFixable = GoogleHelper.IsGPGSFixable();

            GoogleAvailable.gameObject.SetActive(isGpgsAvailable);
            GoogleFixable.gameObject.SetActive(!isGpgsAvailable && isGpgsFixable);
            GoogleUnavailable.gameObject.SetActive(!isGpgsAvailable && !isGpgsFixable);


            // Sign-in and sign-out are exclusive, and leaderboards and achievements are offered
            // only while signed in.
            bool gpgsLoggedIn = UnityEngine.Social.localUser.authenticated;
            SignInButton.gameObject.SetActive(!gpgsLoggedIn);
            SignOutButton.gameObject.SetActive(gpgsLoggedIn);
            LeaderboardButton.gameObject.SetActive(gpgsLoggedIn);
            AchievementButton.gameObject.SetActive(gpgsLoggedIn);
        }

        void Start()
        {
            // Both groups start fully transparent so nothing shows before FadeIn. The close
            // button's GameObject acts as the dimmed backdrop and, like the popup, must carry a
            // CanvasGroup.
            canvasGroup = CloseButton.gameObject.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0.0f;

            popupCanvasGroup = PopupTransform.gameObject.GetComponent<CanvasGroup>();
            popupCanvasGroup.alpha = 0.0f;
        }

        void onFixGPGSButton()
        {
            GoogleHelper.FixGPGS();
        }
        
        /// <summary>
        /// Listeners are added on each Init, so re-initializing the same instance registers every
        /// handler again.
        /// </summary>
        public override void Init(object _data)
        {
            SignInButton.onClick.AddListener(onSignInButtonClicked);
            SignOutButton.onClick.AddListener(onSignOutButtonClicked);
            LeaderboardButton.onClick.AddListener(onLeaderboardButtonClicked);
            AchievementButton.onClick.AddListener(onAchievementButtonClicked);
            CloseButton.onClick.AddListener(onCloseButtonClicked);
            FixGPGSButton.onClick.AddListener(onFixGPGSButton);

            updateButtons();
        }

        void onCloseButtonClicked()
        {
            ScreenController.Instance.PopOverlay();
        }

        void onAchievementButtonClicked()
        {
            UnityEngine.Social.ShowAchievementsUI();
        }

        void onLeaderboardButtonClicked()
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }

        void onSignOutButtonClicked()
        {
            PlayGamesPlatform.Instance.SignOut();
            LocalDataManager.Instance.StoreGooglePlayAutoLogin(false);
            updateButtons();
        }

        void onSignInButtonClicked()
        {
            // The auto-login flag is stored as the result, so a failed attempt clears it. Cloud
            // save is enabled after any attempt whenever local data has it switched on.
            UnityEngine.Social.localUser.Authenticate(delegate(bool _success)
            {
                LocalDataManager.Instance.StoreGooglePlayAutoLogin(_success);
                if (LocalDataManager.Instance.GetUseCloudSave())
                {
                    CloudSaveManager.Instance.EnableCloudSave();
                }
                updateButtons();
            });
        }

        public override void Show()
        {
        }

        public override void FadeIn(Action _callback)
        {
            // A new easing replaces any running one along with its callback, so the earlier
            // callback never runs.
            alphaEasing = new ValueEasing(0.0f, 1.0f, FadeTime, FadeInEasing);
            animEndedCallback = _callback;
        }

        public override void FadeOut(Action _callback)
        {
            alphaEasing = new ValueEasing(1.0f, 0.0f, FadeTime, FadeOutEasing);
            animEndedCallback = _callback;
        }

        void Update()
        {
            if (alphaEasing != null)
            {
                alphaEasing.Increase(Time.deltaTime);
                // The backdrop tops out at 75% opacity while the popup fades and scales with the
                // same value. At an eased value of 0.5, the backdrop is 0.375 and the popup is at
                // half size.
                canvasGroup.alpha = 0.75f * alphaEasing.Current;
                popupCanvasGroup.alpha = alphaEasing.Current;
                PopupTransform.localScale = new Vector3(alphaEasing.Current, alphaEasing.Current, 1.0f);
                if (alphaEasing.EndReached)
                {
                    // The easing and the callback are cleared before invoking it, so a callback
                    // that starts another fade keeps its new state.
                    alphaEasing = null;
                    Action temp = animEndedCallback;
                    animEndedCallback = null;
                    temp();
                }
            }
        }

        public override SerializableData Serialize()
        {
            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {
        }
    }
}
