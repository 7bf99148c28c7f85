/*
 * Screen for viewing and upgrading the three consumable abilities of the ship selected in the
 * hangar. Init spawns three AbilityLevelEntry rows and subscribes to server responses and to
 * hangar and inventory change events; updateState refreshes each row from HangarManager. A button
 * click checks the wallet, then either pushes a not-enough-credits overlay or blocks clicks,
 * queues a server command and shows the loading screen. Hangar or inventory events hide the
 * loading screen and refresh the rows, and the next response re-enables clicks. FadeIn and FadeOut
 * play an animation and ease the main camera between its starting rotation and CameraRotation.
 */
using UnityEngine;
using System;
using aldetor.ui.shiplevel;
using aldetor.util;
using aldetor.server;
using aldetor.server.response;
using aldetor.server.command;

namespace aldetor.ui.ability
{
    public class AbilityScreen : IScreen
    {
        [Header("Consumables")]
        public AbilityLevelEntry Prefab;
        /// <summary>
        /// One parent per ability row; Init indexes slots 0 to 2, so at least three are required.
        /// </summary>
        public Transform[] ConsumableTransforms;

        [Header("Screens")]
        public IScreen ShopScreen;
        public NotEnoughCreditsOverlay NotEnoughCreditsOverlay;

        [Header("Anims")]
        public AnimationClip FadeInAnim;
        public AnimationClip FadeOutAnim;
        /// <summary>
        /// Euler angles the main camera eases to while this screen is shown.
        /// </summary>
        public Vector3 CameraRotation;
        public SplineEasing CameraEasing;
        public float CameraAnimTime;

        private Animation animationComp;
        /// <summary>
        /// Set by FadeIn or FadeOut and run by Update once the animation has stopped playing.
        /// </summary>
        private Action animEndedCallback;
        private Vector3Easing cameraEasing;

        private Camera mainCamera;
        /// <summary>
        /// Captured in Awake so FadeOut can ease the camera back to where it started.
        /// </summary>
        private Vector3 originalCameraRotation;
        private SimpleTouchController touchController;
        private HangarShip hangarShipComp;

        private AbilityLevelEntry[] entries;

        /// <summary>
        /// Set when a command is queued, so that the next handled server response releases the
        /// click block. Responses that arrive while it is false change nothing.
        /// </summary>
        private bool unlockScreenOnServerResponse = false;

        // Use this for initialization
        void Awake()
        {
            animationComp = GetComponent<Animation>();
            // An Animation is added with both clips only when none exists. An existing component
            // must already hold clips named like FadeInAnim and FadeOutAnim.
            if (!animationComp)
            {
                animationComp = gameObject.AddComponent<Animation>();
                animationComp.AddClip(FadeInAnim, FadeInAnim.name);
                animationComp.AddClip(FadeOutAnim, FadeOutAnim.name);
            }

            mainCamera = Camera.main;
            originalCameraRotation = mainCamera.transform.rotation.eulerAngles;
            hangarShipComp = FindObjectOfType<HangarShip>();
            touchController = GetComponent<SimpleTouchController>();
        }

        void Update()
        {
            // While touched, the hangar ship follows the drag with the sign flipped: a drag across
            // the full screen width turns it 180 degrees, half the width turns it 90. Without
            // touch, StartRotation is called every frame.
            if (touchController.TouchState != TouchState.None)
            {
                hangarShipComp.StopRotation();
                hangarShipComp.Rotate(-touchController.TouchDelta.x / Screen.width * 180.0f);
            }
            else
            {
                hangarShipComp.StartRotation();
            }

            if (animEndedCallback != null && !animationComp.isPlaying)
            {
                // The callback is cleared before it runs, so a callback that starts another fade
                // can store a new one without losing it.
                Action temp = animEndedCallback;
                animEndedCallback = null;
                temp();
            }

            // The camera easing runs independently of the animation, so the fade callback may fire
            // before the camera arrives.
            if (cameraEasing != null)
            {
                cameraEasing.Increase(Time.deltaTime);
                mainCamera.transform.rotation = Quaternion.Euler(cameraEasing.Current);
                if (cameraEasing.EndReached)
                {
                    cameraEasing = null;
                }
            }
        }

        /// <summary>
        /// Rebuilds all three rows for the selected ship. Its config must list at least three
        /// abilities, in row order.
        /// </summary>
        void updateState()
        {
            HangarManager hangar = HangarManager.Instance;
            string shipId = hangar.SelectedShipId;
			ShipConfig config = PlayerShipManager.Instance.GetById(shipId);
            for (int i = 0; i < 3; ++i)
            {
                AbilityLevelEntry entry = entries[i];
                ConsumableAbilityConfig abilityConfig = config.Abilities[i];

                int level = hangar.GetAbilityLevel(shipId, abilityConfig.id);
                bool unlocked = hangar.IsAbilityUnlocked(shipId, abilityConfig.id);
                bool upgradeInProgress = hangar.IsAbilityUpgradeInProgress(shipId, abilityConfig.id);
                bool isUpgradeable = hangar.isAbilityUpgradeable(shipId, abilityConfig.id);

                // Per row: not upgradeable gives Maxed with no upgrade shown. Upgradeable and
                // unlocked gives Default at the upgrade price. Upgradeable and locked gives Locked
                // at the unlock price. A running upgrade then switches the buttons to fast-forward
                // and starts the countdown.
                if (isUpgradeable)
                {
                    if (unlocked)
                    {
                        entry.SetState(AbilityLevelEntry.State.Default, upgradeInProgress);
                        entry.UpgradeButtons.SetUpgradeMode(hangar.GetAbilityUpgradeCost(shipId, abilityConfig.id));
                    }
                    else
                    {
                        entry.SetState(AbilityLevelEntry.State.Locked, upgradeInProgress);
                        entry.UpgradeButtons.SetUpgradeMode(hangar.GetAbilityUnlockCost(shipId, abilityConfig.id));
                    }

                    if (upgradeInProgress)
                    {
                        entry.UpgradeButtons.SetFastForwardMode(hangar.GetAbilityFastForwardCost(shipId, abilityConfig.id));
                        entry.SetUpgrade(hangar.GetAbilityCompletionTime(shipId, abilityConfig.id));
                    }
                }
                else
                {
                    entry.SetState(AbilityLevelEntry.State.Maxed, false);
                }

                // Locked abilities show level 0 whatever level the hangar stores.
                if (unlocked)
                {
                    entry.SetLevel(level);
                }
                else
                {
                    entry.SetLevel(0);
                }

                // SetAbility comes last because it reads the state set above to choose the icon
                // count.
                entry.SetAbility(config.Abilities[i], config);
            }
        }

        /// <summary>
        /// Creates the rows that updateState indexes. Calling Init again would add a second set of
        /// rows and register each handler twice.
        /// </summary>
        public override void Init(object _data)
        {
            ServerQueue.Instance.AddHandler<ShipResponse>(onServerResponse);
            ServerQueue.Instance.AddHandler<HangarResponse>(onServerResponse);
            ServerQueue.Instance.AddHandler<InventoryResponse>(onServerResponse);
            
            HangarManager.Instance.HangarUpdated += onHangarUpdated;
            InventoryManager.Instance.InventoryChanged += onInventoryChanged;
            
            entries = new AbilityLevelEntry[3];
            for (int i = 0; i < 3; ++i)
            {
                GameObject obj = (GameObject) GameObject.Instantiate(Prefab.gameObject, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(ConsumableTransforms[i], false);

                AbilityLevelEntry entry = obj.GetComponent<AbilityLevelEntry>();
                entry.UpgradeButtonClicked += onUpgradeButtonClicked;
                entry.FastForwardButtonClicked += onFastForwardButtonClicked;
                entry.BuyItemButtonClicked += onBuyItemButtonClicked;
                entry.UpgradeFinshed += onUpgradeFinished;

                entries[i] = entry;
            }

            updateState();
        }

        /// <summary>
        /// Hides the loading screen shown by the click handlers, then refreshes the rows.
        /// </summary>
        private void onInventoryChanged()
        {
            ScreenController.Instance.HideLoadingScreen();
            updateState();
        }

        void OnDestroy()
        {
            ServerQueue.Instance.RemoveHandler<ShipResponse>(onServerResponse);
            ServerQueue.Instance.RemoveHandler<HangarResponse>(onServerResponse);
            ServerQueue.Instance.RemoveHandler<InventoryResponse>(onServerResponse);
            HangarManager.Instance.HangarUpdated -= onHangarUpdated;
            InventoryManager.Instance.InventoryChanged -= onInventoryChanged;
        }

        private void onUpgradeFinished()
        {
            updateState();
        }

        /// <summary>
        /// A single handler serves all three response types. It only releases the click block, and
        /// only once per blockClicksTillResponse.
        /// </summary>
        private void onServerResponse(IServerResponse _serverResponse)
        {
            if (unlockScreenOnServerResponse)
            {
                ScreenController.Instance.AllowClicks();
                unlockScreenOnServerResponse = false;
            }
        }

        private void blockClicksTillResponse()
        {
            ScreenController.Instance.BlockClicks();
            unlockScreenOnServerResponse = true;
        }

        private void onHangarUpdated()
        {
            ScreenController.Instance.HideLoadingScreen();
            updateState();
        }

        /// <summary>
        /// The price is the ability config's item cost. If it exceeds the balance, the overlay
        /// shows the shortfall: a cost of 150 with 100 credits asks for 50.
        /// </summary>
        private void onBuyItemButtonClicked(ShipConfig _shipConfig, ConsumableAbilityConfig _consumableAbilityConfig)
        {
            HangarManager hangar = HangarManager.Instance;
            string shipId = hangar.SelectedShipId;

            int cost = _consumableAbilityConfig.GetItemCost();
            if (cost > WalletManager.Instance.Currency)
            {
                ShowNotEnoughCreditsOverlay(cost - WalletManager.Instance.Currency);
                return;
            }

            // Clicks are blocked before queuing, so no second command can be sent from this screen
            // until a response arrives.
            blockClicksTillResponse();

            BuyAbilityCommand command = new BuyAbilityCommand(LocalDataManager.Instance.GetUserId());
            command.SetAbility(_shipConfig, _consumableAbilityConfig);
            // No completion callback is passed; the outcome comes back through the registered
            // response handlers and the hangar and inventory events.
            ServerQueue.Instance.QueueCommand(command, null);

            ScreenController.Instance.ShowLoadingScreen();
        }

        /// <summary>
        /// Same flow as buying, priced at the hangar's current fast-forward cost.
        /// </summary>
        private void onFastForwardButtonClicked(ShipConfig _shipConfig, ConsumableAbilityConfig _consumableAbilityConfig)
        {
            HangarManager hangar = HangarManager.Instance;
            string shipId = hangar.SelectedShipId;

            int cost = hangar.GetAbilityFastForwardCost(_shipConfig.id, _consumableAbilityConfig.id);
            if (cost > WalletManager.Instance.Currency)
            {
                ShowNotEnoughCreditsOverlay(cost - WalletManager.Instance.Currency);
                return;
            }

            blockClicksTillResponse();

            FastForwardAbilityCommand command = new FastForwardAbilityCommand(LocalDataManager.Instance.GetUserId());
            command.SetAbility(_shipConfig, _consumableAbilityConfig);
            ServerQueue.Instance.QueueCommand(command, null);

            ScreenController.Instance.ShowLoadingScreen();
        }

        /// <summary>
        /// The upgrade cost applies if the ability is unlocked, otherwise the unlock cost; the same
        /// UpgradeAbilityCommand is sent in both cases.
        /// </summary>
        private void onUpgradeButtonClicked(ShipConfig _shipConfig, ConsumableAbilityConfig _consumableAbilityConfig)
        {
            HangarManager hangar = HangarManager.Instance;
            int cost = 0;
            if (hangar.IsAbilityUnlocked(_shipConfig.id, _consumableAbilityConfig.id))
            {
                cost = hangar.GetAbilityUpgradeCost(_shipConfig.id, _consumableAbilityConfig.id);
            }
            else
            {
                cost = hangar.GetAbilityUnlockCost(_shipConfig.id, _consumableAbilityConfig.id);
            }

            if (cost > WalletManager.Instance.Currency)
            {
                ShowNotEnoughCreditsOverlay(cost - WalletManager.Instance.Currency);
                return;
            }

            blockClicksTillResponse();

            UpgradeAbilityCommand command = new UpgradeAbilityCommand(LocalDataManager.Instance.GetUserId());
            command.SetAbility(_shipConfig, _consumableAbilityConfig);
            ServerQueue.Instance.QueueCommand(command, null);

            ScreenController.Instance.ShowLoadingScreen();
        }

        /// <summary>
        /// Close only pops the overlay; the shop button pops it first and then pushes ShopScreen.
        /// </summary>
        private void ShowNotEnoughCreditsOverlay(int creditsNeeded)
        {
            NotEnoughCreditsOverlay.Config config = new NotEnoughCreditsOverlay.Config
            {
                requiredCredits = creditsNeeded,
                closeButtonCallback = () =>
                {
                    ScreenController.Instance.PopOverlay();
                },
                shopButtonCallback = () =>
                {
                    ScreenController.Instance.PopOverlay();
                    ScreenController.Instance.PushScreen(ShopScreen, null);
                }
            };
            ScreenController.Instance.PushOverlay(NotEnoughCreditsOverlay, config);
        }

        public override void Show()
        {
            updateState();
        }

        /// <summary>
        /// The easing starts from the camera's current rotation, so it also works when a previous
        /// ease has not finished.
        /// </summary>
        public override void FadeIn(Action _callback)
        {
            animationComp.Play(FadeInAnim.name);
            animEndedCallback = _callback;
            cameraEasing = new Vector3Easing(mainCamera.transform.rotation.eulerAngles, CameraRotation, CameraAnimTime, CameraEasing);
        }
        /// <summary>
        /// Replaces any callback still pending from FadeIn, which then never runs.
        /// </summary>
        public override void FadeOut(Action _callback)
        {
            animationComp.Play(FadeOutAnim.name);
            animEndedCallback = _callback;
            cameraEasing = new Vector3Easing(mainCamera.transform.rotation.eulerAngles, originalCameraRotation, CameraAnimTime, CameraEasing);
        }
        /// <summary>
        /// No screen state is saved, and Deserialize ignores its input.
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
