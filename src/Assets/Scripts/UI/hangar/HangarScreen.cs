/*
 * Runs the hangar screen: it sends the four navigation buttons to their sub-screens, shows the
 * selected ship's stats and tech table, and turns the hangar ship while the player touches the
 * screen. Ads, buying fuel, the rating prompt and cloud-save conflicts each open overlays through
 * ScreenController, and their Config callbacks pop the overlay and queue commands on ServerQueue.
 * Awake subscribes to events and may create the reward box. Init starts the music and conflict
 * handling, Show refreshes the stats and may ask for a rating, and OnDestroy removes the
 * subscriptions. FadeIn and FadeOut play animation clips, and Update runs the stored callback once
 * the Animation component stops playing.
 */
using aldetor.server;
using aldetor.server.command;
using aldetor.server.response;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace aldetor.ui.hangar
{
    /// <summary>
    /// Screen component whose public fields are Unity serialized references grouped by the Header
    /// attributes; the private fields are filled in Awake.
    /// </summary>
    public class HangarScreen : IScreen
    {
        public AudioClip backgroundMusic;

        [Header("Buttons")]
        public TutorialAwareButton ShopButton;
        public TutorialAwareButton LevelButton;
        public Image LevelNotification;
        public TutorialAwareButton AbilityButton;
        public Image AbilityNotification;
        public TutorialAwareButton MissionButton;

        [Header("Screens")]
        public IScreen ShopScreen;
        public IScreen LevelScreen;
        public IScreen AbilityScreen;
        public IScreen MissionScreen;
        public IScreen NotEnoughFuelOverlay;
        public IScreen NotEnoughCreditsOverlay;

        public ResolveSavegameOverlay ResolveSavegameOverlay;

        [Header("Rating")]
        public IScreen RatingQuestionOverlay;
        public IScreen RatingOverlay;
        public IScreen FeedbackOverlay;

        [Header("Ship Selection")]
        public Text ShipName;

        [Header("Stats")]
        public IconWithText Health;
        public IconWithText Energy;
        public IconWithText Magnet;
        public IconWithText FocusWeapon;
        public IconWithText AreaWeapon;
        public IconWithText SecondaryWeapon;
        public IconWithText SpecialMode;
        public Text SecondaryWeaponName;

        [Header("Rewards")]
        public GameConditionList conditions;
        public RewardBox RewardBox;
        public RectTransform RewardTransform;
        /// <summary>
        /// Instance created from the RewardBox prefab field; it stays null when hangar ads are
        /// disabled or the conditions fail, so every use checks it first.
        /// </summary>
        private RewardBox rewardBox;
        /// <summary>
        /// Set when an ad flow starts here, so that the next AdvertismentsUpdated event knows to
        /// hide the loading screen this screen opened.
        /// </summary>
        private bool waitForAdvertisments = false;
        public IScreen RewardOverlay;

        [Header("Tech")]
        public LocalizedText TechLevel;
        public TechEntry[] TechEntries;

        [Header("Animation")]
        public AnimationClip FadeInAnim;
        public AnimationClip FadeOutAnim;
        private SimpleTouchController touchController;
        private HangarShip hangarShipComp;
        private Animation animComp;
        /// <summary>
        /// Pending completion callback of a fade; Update polls the Animation component and invokes
        /// it once playback ends.
        /// </summary>
        private Action animEndedCallback;

        private void Awake()
        {
            ShopButton.ButtonClicked += onShopButton;
            LevelButton.ButtonClicked += onLevelButton;
            AbilityButton.ButtonClicked += onAbilityButton;
            MissionButton.ButtonClicked += onMissionButton;

            hangarShipComp = FindObjectOfType<HangarShip>();
            touchController = GetComponent<SimpleTouchController>();
            animComp = GetComponent<Animation>();
            // When no Animation component exists, one is added and both clips are registered under
            // their own names, because FadeIn and FadeOut play them by name.
            if (!animComp)
            {
                animComp = gameObject.AddComponent<Animation>();
                animComp.AddClip(FadeInAnim, FadeInAnim.name);
                animComp.AddClip(FadeOutAnim, FadeOutAnim.name);
            }

            // The reward box and the AdvertismentsUpdated subscription exist only when hangar ads
            // are enabled and the condition list evaluates true.
            if (AdvertismentsManager.Instance.isHangarEnabled() && conditions.Evaluate())
            {
                var result = (GameObject)Instantiate(RewardBox.gameObject, Vector3.zero, Quaternion.identity);
                // Passing false keeps the prefab's local position, rotation and scale, so its
                // layout is relative to RewardTransform.
                result.transform.SetParent(RewardTransform, false);
                rewardBox = result.GetComponent<RewardBox>();

                // The box counts down to the next available hangar ad as reported by the manager.
                rewardBox.SetCompletionTime(AdvertismentsManager.Instance.getNextHangarAd());
                rewardBox.AdvertButtonClicked += onAdvertButtonClicked;
                AdvertismentsManager.Instance.AdvertismentsUpdated += onAdvertismentsUpdated;
            }
        }

        /// <summary>
        /// Both branches end with a HangarAdViewedCommand on the queue: the ad branch sends it from
        /// onHangarAdvertismentResult, the other sends it at once marked as having no ad. The
        /// loading screen shown here is hidden in onAdvertismentsUpdated, and any RewardResponse
        /// goes to onRewardReceived.
        /// </summary>
        private void onAdvertButtonClicked()
        {
            if (rewardBox)
            {
                ScreenController.Instance.ShowLoadingScreen();

                // The reward handler is registered before any command of this flow is queued;
                // onRewardReceived removes it again on the first response.
                ServerQueue.Instance.AddHandler<RewardResponse>(onRewardReceived);
                waitForAdvertisments = true;
                if (Advertisement.IsReady("hangar"))
                {
                    var options = new ShowOptions();
                    options.gamerSid = "hf-" + LocalDataManager.Instance.GetUserId();
                    options.resultCallback = onHangarAdvertismentResult;

                    // Suspends are ignored while the ad covers the app; onHangarAdvertismentResult
                    // restores the normal behaviour.
                    GameContext.Instance.IgnoreSuspends();
                    Advertisement.Show("hangar", options);
                }
                else
                {
                    var command = new HangarAdViewedCommand();
                    command.SetNoAdAvailable();

                    ServerQueue.Instance.QueueCommand(command);
                }
            }
        }

        /// <summary>
        /// Works as a one-shot handler: it unregisters first, then shows the reward overlay only if
        /// the response really is a RewardResponse, copying its amount into the config field named
        /// amout.
        /// </summary>
        private void onRewardReceived(server.response.IServerResponse _serverResponse)
        {
            ServerQueue.Instance.RemoveHandler<RewardResponse>(onRewardReceived);

            var rewardResponse = _serverResponse as RewardResponse;
            if(rewardResponse != null)
            {
                var config = new CurrencyRewardOverlay.Config();
                config.amout = rewardResponse.amount;

                ScreenController.Instance.PushOverlay(RewardOverlay, config);
            }
        }

        private void onHangarAdvertismentResult(ShowResult _showResult)
        {
            // Pairs with the IgnoreSuspends call made before the ad was shown.
            GameContext.Instance.RestoreSuspendBehaviour();

            var command = new HangarAdViewedCommand();
            // The command carries the raw show result, whether the ad finished, was skipped or
            // failed.
            command.SetViewed(_showResult);

            ServerQueue.Instance.QueueCommand(command);
        }

        /// <summary>
        /// Hides the loading screen only if this screen started an ad flow, then moves the reward
        /// box countdown to the next hangar ad time.
        /// </summary>
        private void onAdvertismentsUpdated()
        {
            if(waitForAdvertisments)
            {
                waitForAdvertisments = false;
                ScreenController.Instance.HideLoadingScreen();
            }

            if(rewardBox != null)
            {
                rewardBox.SetCompletionTime(AdvertismentsManager.Instance.getNextHangarAd());
            }
        }

        /// <summary>
        /// Removes every subscription this screen made, including HangarUpdated from Show and the
        /// conflict event from Init; the reward box handler only exists if the box was created.
        /// </summary>
        private void OnDestroy()
        {
            ShopButton.ButtonClicked -= onShopButton;
            LevelButton.ButtonClicked -= onLevelButton;
            AbilityButton.ButtonClicked -= onAbilityButton;
            MissionButton.ButtonClicked -= onMissionButton;

            HangarManager.Instance.HangarUpdated -= onHangarUpdated;

            CloudSaveManager.Instance.CloudSaveConflictDiscovered -= onSaveGameConflict;

            if (rewardBox)
            {
                rewardBox.AdvertButtonClicked -= onAdvertButtonClicked;
            }

            AdvertismentsManager.Instance.AdvertismentsUpdated -= onAdvertismentsUpdated;
        }

        /// <summary>
        /// Opens missions directly while at least one battery is left; otherwise it shows the fuel
        /// overlay, whose callbacks offer a rewarded ad, a purchase, or a detour to the shop.
        /// </summary>
        private void onMissionButton()
        {
            if (MissionScreen != null)
            {
                if (WalletManager.Instance.BatteryCount > 0)
                {
                    ScreenController.Instance.PushScreen(MissionScreen);
                }
                else
                {
                    var config = new NotEnoughFuelOverlay.Config();
                    config.Cost = WalletManager.Instance.BatteryCost;
                    // The overlay shows its ad-enabled row only when fuel ads are enabled, the ad
                    // SDK is initialized and the "fuel" placement is ready; otherwise it shows the
                    // buy-only row.
                    config.AdAllowed = AdvertismentsManager.Instance.isFuelEnabled() && Advertisement.isInitialized && Advertisement.IsReady("fuel");
                    config.CloseButtonCallback = () => ScreenController.Instance.PopOverlay();
                    config.WatchButtonCallback = () =>
                    {
                        // The fuel overlay is popped before the ad starts;
                        // onFuelAdvertismentResult takes over from here.
                        ScreenController.Instance.PopOverlay();

                        var options = new ShowOptions();
                        options.gamerSid = "hf-" + LocalDataManager.Instance.GetUserId();
                        options.resultCallback = onFuelAdvertismentResult;

                        GameContext.Instance.IgnoreSuspends();
                        Advertisement.Show("fuel", options);
                    };
                    config.BuyButtonCallback = () =>
                    {
                        // The purchase is attempted only if currency covers the battery cost; on
                        // completion of the queued BuyFuelCommand the loading screen is hidden and
                        // the mission screen opened.
                        if (WalletManager.Instance.Currency >= WalletManager.Instance.BatteryCost)
                        {
                            ScreenController.Instance.PopOverlay();

                            var command = new BuyFuelCommand(LocalDataManager.Instance.GetUserId());
                            ScreenController.Instance.ShowLoadingScreen();
                            ServerQueue.Instance.QueueCommand(command, () =>
                            {
                                ScreenController.Instance.HideLoadingScreen();
                                ScreenController.Instance.PushScreen(MissionScreen);
                            });
                        }
                        else
                        {
                            ScreenController.Instance.PopOverlay();

                            var dialogConfig = new shiplevel.NotEnoughCreditsOverlay.Config();
                            // Shortfall shown to the player, e.g. cost 50 with 30 credits gives 20
                            // required.
                            dialogConfig.requiredCredits = WalletManager.Instance.BatteryCost - WalletManager.Instance.Currency;
                            dialogConfig.closeButtonCallback = () =>
                            {
                                ScreenController.Instance.PopOverlay();
                            };
                            dialogConfig.shopButtonCallback = () =>
                            {
                                ScreenController.Instance.PopOverlay();

                                var screenConfig = new ShopScreen.Config();
                                // After a successful shop purchase the whole mission button check
                                // runs again, so the battery count and the new balance decide the
                                // next step.
                                screenConfig.SuccessCallback = () =>
                                {
                                    onMissionButton();
                                };
                                ScreenController.Instance.PushScreen(this.ShopScreen, screenConfig);
                            };
                            ScreenController.Instance.PushOverlay(NotEnoughCreditsOverlay, dialogConfig);
                        }
                    };

                    ScreenController.Instance.PushOverlay(this.NotEnoughFuelOverlay, config);
                }
            }
        }

        /// <summary>
        /// A finished ad shows the loading screen and waits for the command before opening
        /// missions, and only if the battery count is now above zero. Any other result is reported
        /// without waiting and leaves the player in the hangar.
        /// </summary>
        private void onFuelAdvertismentResult(ShowResult _showResult)
        {
            GameContext.Instance.RestoreSuspendBehaviour();

            var command = new FuelAdViewedCommand();
            command.SetViewed(_showResult);
            if (_showResult == ShowResult.Finished)
            {
                ScreenController.Instance.ShowLoadingScreen();
                ServerQueue.Instance.QueueCommand(command, () =>
                {
                    ScreenController.Instance.HideLoadingScreen();
                    if (WalletManager.Instance.BatteryCount > 0)
                    {
                        ScreenController.Instance.PushScreen(MissionScreen);
                    }
                });
            }
            else
            {
                ServerQueue.Instance.QueueCommand(command);
            }
        }

        private void onAbilityButton()
        {
            if (AbilityScreen != null)
            {
                ScreenController.Instance.PushScreen(AbilityScreen);
            }
        }

        private void onLevelButton()
        {
            if (LevelScreen != null)
            {
                ScreenController.Instance.PushScreen(LevelScreen);
            }
        }

        /// <summary>
        /// Asks only when rating data and config both exist, the configured mission is completed at
        /// EASY, the question has not been answered, the ask count does not exceed the retry limit,
        /// and, after the first ask, the wait time has passed. Any failed check returns without
        /// showing anything.
        /// </summary>
        private void askRatingQuestion()
        {
            var userRatingResponse = UserDataManager.Instance.GetRatingData();
            var ratingConfig = RatingManager.Instance.Rating;
            if (userRatingResponse != null && ratingConfig != null)
            {
                bool missionCompleteFine = MissionManager.Instance.HasCompletedMission(ratingConfig.GetMissionId(), balancing.MissionCategory.EASY);
                if (!missionCompleteFine)
                {
                    return;
                }
                else if (userRatingResponse.answered)
                {
                    return;
                }
                else if (userRatingResponse.count > ratingConfig.GetMaxRetries())
                {
                    return;
                }
                else
                {
                    // The server timestamp is converted to local time and the gap is clamped at
                    // zero; e.g. a last ask 3600 seconds ago with a wait time of 86400 returns
                    // early.
                    int secondsSinceLastAsk = Mathf.Max(0, GameUtil.UnixTime() - ServerTimeManager.Instance.ServerToLocalTime(userRatingResponse.timestamp));
                    if (userRatingResponse.count > 0 && secondsSinceLastAsk < ratingConfig.GetWaitTime())
                    {
                        return;
                    }
                }
            }
            else
            {
                return;
            }

            var config = new rating.RatingQuestionOverlay.Config();
            // Dismissing records the question as unanswered, so later hangar visits may ask again
            // within the retry and wait limits, and tracks a dismiss event.
            config.CloseCallback = () =>
            {
                var markCommand = new MarkRatingCommand(LocalDataManager.Instance.GetUserId());
                markCommand.SetAnswered(false);
                ServerQueue.Instance.QueueCommand(markCommand);

                TrackClientEventCommand<RatingTrackingData> trackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                trackingCommand.SetData("rating", new RatingTrackingData() { context = "question", action = "dismiss" });
                ServerQueue.Instance.QueueCommand(trackingCommand);

                ScreenController.Instance.PopOverlay();
            };
            // Yes marks the question answered, tracks it, and replaces the question with the
            // rating overlay.
            config.YesCallback = () =>
            {
                var markCommand = new MarkRatingCommand(LocalDataManager.Instance.GetUserId());
                markCommand.SetAnswered(true);
                ServerQueue.Instance.QueueCommand(markCommand);

                TrackClientEventCommand<RatingTrackingData> trackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                trackingCommand.SetData("rating", new RatingTrackingData() { context = "question", action = "yes" });
                ServerQueue.Instance.QueueCommand(trackingCommand);

                ScreenController.Instance.PopOverlay();
                
                var rateConfig = new rating.RatingOverlay.Config();
                rateConfig.CloseCallback = () =>
                {
                    TrackClientEventCommand<RatingTrackingData> rateTrackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                    rateTrackingCommand.SetData("rating", new RatingTrackingData() { context = "rate", action = "dismiss" });
                    ServerQueue.Instance.QueueCommand(rateTrackingCommand);

                    ScreenController.Instance.PopOverlay();
                };
                rateConfig.RateCallback = () =>
                {
                    TrackClientEventCommand<RatingTrackingData> rateTrackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                    rateTrackingCommand.SetData("rating", new RatingTrackingData() { context = "rate", action = "rate" });
                    ServerQueue.Instance.QueueCommand(rateTrackingCommand);

                    ScreenController.Instance.PopOverlay();
                    // Only on Android does rating open the store listing; on other platforms the
                    // overlay just closes after tracking.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        Application.OpenURL("market://details?id=com.example.spacegame");
                    }
                };

                ScreenController.Instance.PushOverlay(RatingOverlay, rateConfig);
            };
            // No also marks the question answered, then offers the feedback overlay instead of the
            // store.
            config.NoCallback = () =>
            {
                var markCommand = new MarkRatingCommand(LocalDataManager.Instance.GetUserId());
                markCommand.SetAnswered(true);
                ServerQueue.Instance.QueueCommand(markCommand);

                TrackClientEventCommand<RatingTrackingData> trackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                trackingCommand.SetData("rating", new RatingTrackingData() { context = "question", action = "no" });
                ServerQueue.Instance.QueueCommand(trackingCommand);

                ScreenController.Instance.PopOverlay();

                var feedbackConfig = new rating.FeedbackOverlay.Config();
                feedbackConfig.CloseCallback = () =>
                {
                    TrackClientEventCommand<RatingTrackingData> feedbackTrackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                    feedbackTrackingCommand.SetData("rating", new RatingTrackingData() { context = "feedback", action = "dismiss" });
                    ServerQueue.Instance.QueueCommand(feedbackTrackingCommand);

                    ScreenController.Instance.PopOverlay();
                };
                feedbackConfig.FeedbackCallback = () =>
                {
                    TrackClientEventCommand<RatingTrackingData> feedbackTrackingCommand = new TrackClientEventCommand<RatingTrackingData>();
                    feedbackTrackingCommand.SetData("rating", new RatingTrackingData() { context = "feedback", action = "mail" });
                    ServerQueue.Instance.QueueCommand(feedbackTrackingCommand);

                    ScreenController.Instance.PopOverlay();

                    string email = "support@spacegame.example";
                    string subject = WWW.EscapeURL("User Feedback - UserID: " + LocalDataManager.Instance.GetUserId()).Replace("+", "%20");
                    Application.OpenURL("mailto:" + email + "?subject=" + subject);
                };

                ScreenController.Instance.PushOverlay(FeedbackOverlay, feedbackConfig);
            };

            ScreenController.Instance.PushOverlay(RatingQuestionOverlay, config);
        }

        private void onShopButton()
        {
            if (ShopScreen != null)
            {
                ScreenController.Instance.PushScreen(ShopScreen);
            }
        }

        /// <summary>
        /// While any touch is active, auto-rotation stops and the ship turns by the horizontal drag
        /// scaled to screen width; e.g. a 540 pixel drag to the right on a 1080 wide screen passes
        /// -90 to Rotate.
        /// </summary>
        void Update()
        {
            if (touchController.TouchState != TouchState.None)
            {
                hangarShipComp.StopRotation();
                hangarShipComp.Rotate(-touchController.TouchDelta.x / Screen.width * 180.0f);
            }
            else
            {
                hangarShipComp.StartRotation();
            }

            if (animEndedCallback != null && !animComp.isPlaying)
            {
                // The field is cleared before the call, so the callback runs once and may start
                // another fade that stores a new callback.
                Action callback = animEndedCallback;
                animEndedCallback = null;
                callback();
            }
        }

        /// <summary>
        /// A conflict that already exists is handled at once; the subscription then catches
        /// conflicts found later.
        /// </summary>
        public override void Init(object _data)
        {
            MusicManager.Instance.PlayLooping(backgroundMusic);

            GameContext.Instance.RestoreSuspendBehaviour();

            if(CloudSaveManager.Instance.HasConflict)
            {
                onSaveGameConflict();
            }
            CloudSaveManager.Instance.CloudSaveConflictDiscovered += onSaveGameConflict;
        }

        /// <summary>
        /// Offers three resolutions: taking the cloud save copies it locally and then fades out and
        /// loads the "ErrorScreen" scene; keeping the local save copies it to the cloud; disabling
        /// turns cloud saving off and stores that choice locally.
        /// </summary>
        private void onSaveGameConflict()
        {
            var config = new ResolveSavegameOverlay.Config();
            config.cloudUser = CloudSaveManager.Instance.GetCloudUserInfo();
            config.localUser = CloudSaveManager.Instance.GetLocalUserInfo();
            config.CloudButtonCallback = () =>
            {
                ScreenController.Instance.PopOverlay();

                CloudSaveManager.Instance.CopyCloudToLocal();

                LoadingCanvas.Instance.FadeToBlack(0.5f, () =>
                {
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("ErrorScreen");
                });
            };
            config.LocalButtonCallback = () =>
            {
                ScreenController.Instance.PopOverlay();
                
                CloudSaveManager.Instance.CopyLocalToCloud();
            };
            config.DisableCloudCallback = () =>
            {
                ScreenController.Instance.PopOverlay();
                
                CloudSaveManager.Instance.DisableCloudSave();
                LocalDataManager.Instance.StoreUseCloudSave(false);
            };

            ScreenController.Instance.PushOverlay(ResolveSavegameOverlay, config);
        }

        /// <summary>
        /// Adds GetDamage of every IWeapon component found on the weapon object for the ship's
        /// current level of that weapon type, then scales the sum by the balancing damage factor
        /// for that level. For example, components dealing 0.5 and 0.3 with factor 1.5 give 1.2,
        /// shown as 120.
        /// </summary>
        private float GetWeapnDamage(WeaponType _type)
        {
            var hangarManager = HangarManager.Instance;
            string shipId = hangarManager.SelectedShipId;
            ShipConfig shipConfig = PlayerShipManager.Instance.GetById(shipId);

            int level = 0;
            GameObject weapon = null;
            balancing.WeaponBaseBalancing balancing = shipConfig.Balancing.GetBalancing<balancing.WeaponBaseBalancing>(_type);
            if (_type == WeaponType.Focus)
            {
                level = hangarManager.GetLevel(shipId, ShipLevelType.FocusWeapon);
                weapon = shipConfig.GetFocusWeaponConfig(level).Weapon;
            }
            else if (_type == WeaponType.Area)
            {
                level = hangarManager.GetLevel(shipId, ShipLevelType.AreaWeapon);
                weapon = shipConfig.GetAreaWeaponConfig(level).Weapon;
            }
            else if (_type == WeaponType.Secondary)
            {
                level = hangarManager.GetLevel(shipId, ShipLevelType.SecondaryWeapon);
                weapon = shipConfig.GetSecondaryWeaponConfig(level).Weapon;
            }

            float dmg = 0.0f;
            GameUtil.OnAllComponents<IWeapon>(weapon, true, (_wpn) =>
            {
                dmg += _wpn.GetDamage();
            });
            return dmg * balancing.GetDamageFactor(level);
        }

        /// <summary>
        /// Reads the selected ship's config and levels and writes its displayed stats. Weapon
        /// damage is multiplied by 100 and floored, locked area and secondary weapons show "---",
        /// and crit chance appears as a rounded percentage before the tech table is filled.
        /// </summary>
        private void updateState()
        {
            var hangarManager = HangarManager.Instance;
            string shipId = hangarManager.SelectedShipId;
            ShipConfig shipConfig = PlayerShipManager.Instance.GetById(shipId);

            balancing.PlayerBalancingProvider balancingProvider = shipConfig.Balancing;
            {
                var balancing = balancingProvider.GetBalancing<balancing.ShieldBalancing>();
                Health.Text.SetText(balancing.GetMaxShield(hangarManager.GetLevel(shipId, ShipLevelType.Shield)).ToString());
            }
            {
                var balancing = balancingProvider.GetBalancing<balancing.EnergyGeneratorBalancing>();
                Energy.Text.SetText(balancing.GetMaxEnergy(hangarManager.GetLevel(shipId, ShipLevelType.Energy)).ToString());
            }
            {
                var balancing = balancingProvider.GetBalancing<balancing.MagnetBalancing>();
                Magnet.Text.SetText(balancing.GetMagnet(hangarManager.GetLevel(shipId, ShipLevelType.Magnet)).ToString());
            }
            FocusWeapon.Text.SetText(Mathf.FloorToInt(GetWeapnDamage(WeaponType.Focus) * 100).ToString());
            if (!hangarManager.IsUpgradeUnlocked(shipId, ShipLevelType.AreaWeapon))
            {
                AreaWeapon.Text.SetText("---");
            }
            else
            {
                AreaWeapon.Text.SetText(Mathf.FloorToInt(GetWeapnDamage(WeaponType.Area) * 100).ToString());
            }
            if (!hangarManager.IsUpgradeUnlocked(shipId, ShipLevelType.SecondaryWeapon))
            {
                SecondaryWeapon.Text.SetText("---");
            }
            else
            {
                SecondaryWeapon.Text.SetText(Mathf.FloorToInt(GetWeapnDamage(WeaponType.Secondary) * 100).ToString());
            }
            {
                SpecialMode.Text.SetText(Mathf.Round(shipConfig.CritChance * 100).ToString());
            }

            int technologyLevel = HangarManager.Instance.GetTechLevel(shipId);
            TechLevel.SetText(technologyLevel.ToString());
            // Entries beyond the ship's tech level list have only their level text cleared; their
            // bonus text and unlock state are left as they were.
            for (int i = 0; i < TechEntries.Length; i++)
            {
                if (i < shipConfig.TechLevels.Length)
                {
                    var values = shipConfig.TechLevels[i];
                    TechEntries[i].TechLevel.text = values.TechLevel.ToString();
                    TechEntries[i].BonusText.text = values.Value.ToString();

                    // An entry is unlocked once the ship's tech level reaches its required level,
                    // e.g. tech level 3 unlocks entries requiring 1, 2 or 3.
                    TechEntries[i].Unlocked = (technologyLevel >= values.TechLevel);
                }
                else
                {
                    TechEntries[i].TechLevel.text = string.Empty;
                }
            }
        }

        public override void Show()
        {
            // Each badge needs both a currency increase and a possible upgrade of its kind.
            LevelNotification.gameObject.SetActive(WalletManager.Instance.IsCurrencyIncreased && HangarManager.Instance.IsTechUpgradePossible);
            AbilityNotification.gameObject.SetActive(WalletManager.Instance.IsCurrencyIncreased && HangarManager.Instance.IsAbilityUpgradePossible);

            updateState();
            // The subscription keeps the stats current when hangar data changes while the screen
            // is shown.
            HangarManager.Instance.HangarUpdated += onHangarUpdated;

            if (LoadingCanvas.Instance.IsFadeToBlack)
            {
                LoadingCanvas.Instance.FadeToTansparent(0.5f);
            }

            // The won-mission flag is cleared after the check, so a single win triggers at most
            // one rating check.
            if (GameContext.Instance.ReadStateBool("LAST_MISSION_WON", false))
            {
                askRatingQuestion();
                GameContext.Instance.SetState("LAST_MISSION_WON", false);
            }
        }

        private void onHangarUpdated()
        {
            updateState();
        }

        /// <summary>
        /// The callback is not run here; Update invokes it once the clip stops playing.
        /// </summary>
        public override void FadeIn(Action _callback)
        {
            animComp.Play(FadeInAnim.name);
            animEndedCallback = _callback;
        }

        public override void FadeOut(Action _callback)
        {
            animComp.Play(FadeOutAnim.name);
            animEndedCallback = _callback;
        }

        /// <summary>
        /// The screen keeps no state to restore, so it writes an empty record and reads nothing
        /// back.
        /// </summary>
        public override SerializableData Serialize()
        {
            return new SerializableData();
        }

        public override void Deserialize(SerializableData _data)
        {
        }
    }
}
