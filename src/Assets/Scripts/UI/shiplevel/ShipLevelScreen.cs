/*
 * Drives the ship upgrade screen for the hangar's selected ship. Show builds one ShipLevelEntry
 * per EntryConfig inside its container, and updateState fills every entry from HangarManager;
 * updateState reruns on hangar and wallet changes. Upgrade and fast-forward clicks first check the
 * wallet and open a not-enough-credits overlay on a shortfall. Otherwise they block clicks, show a
 * loading screen and queue a server command, and the next ship or hangar response unblocks clicks.
 * Update rotates the hangar ship by touch, ends fade animations, eases the camera and refreshes
 * fast-forward costs each frame.
 */
using UnityEngine;
using System;
using aldetor.server.response;
using aldetor.server;
using aldetor.server.command;
using UnityEngine.UI;


namespace aldetor.ui.shiplevel
{
	public class ShipLevelScreen : IScreen
	{
		[Header("Info")]
		public UnityEngine.UI.Text ShipName;
		public LocalizedText TechLevel;
		public TextIteratorBehaviour Info;

		[Header("Levels")]
		public ShipLevelEntry EntryPrefab;

		[Serializable]
		public class EntryConfig
		{
			public Transform Container;
			public ShipLevelType Type;
			public string tutorialIdPrefix;
		}

		/// <summary>
		/// One entry per upgrade type; the order here sets the order of levelEntries.
		/// </summary>
		public EntryConfig[] Config;

		private ShipLevelEntry[] levelEntries;

		[Header("Screens")]
		public IScreen ShopScreen;


		public NotEnoughCreditsOverlay NotEnoughCreditsOverlay;

		[Header("Anims")]
		public AnimationClip FadeInAnim;
		public AnimationClip FadeOutAnim;
		public Vector3 CameraRotation;
		public aldetor.util.SplineEasing CameraEasing;
		public float CameraAnimTime;

		/// <summary>
		/// Set by blockClicksTillResponse and consumed by the first ship or hangar response that
		/// follows, so one response reopens clicks.
		/// </summary>
		private bool unlockScreenOnServerResponse = false;

		private Animation animationComp;
		private Action animEndedCallback;
		private aldetor.util.Vector3Easing cameraEasing;
		private Vector3 originalCameraRotation;
		private Camera mainCamera;
		private SimpleTouchController simpletTouchController;
		private HangarShip hangarShipComp;

		private void Awake()
		{
			animationComp = GetComponent<Animation>();
			// When the object has no Animation component, one is added and given both clips under
			// their own names, which FadeIn and FadeOut play by name.
			if(!animationComp)
			{
				animationComp = gameObject.AddComponent<Animation>();
				animationComp.AddClip(FadeInAnim, FadeInAnim.name);
				animationComp.AddClip(FadeOutAnim, FadeOutAnim.name);
			}

			mainCamera = Camera.main;
			// Remembered so FadeOut can ease the camera back to where it was before this screen.
			originalCameraRotation = mainCamera.transform.rotation.eulerAngles;


			hangarShipComp = FindObjectOfType<HangarShip>();

			simpletTouchController = GetComponent<SimpleTouchController>();
		}

		public override void Init(object _data)
		{
			// Both response types go to the same handler, since either one may release blocked
			// clicks.
			ServerQueue.Instance.AddHandler<ShipResponse>(onServerResponse);
			ServerQueue.Instance.AddHandler<HangarResponse>(onServerResponse);

			WalletManager.Instance.DiscardCurrencyIncreased();
		}

		private void onServerResponse(IServerResponse _serverResponse)
		{
			if(unlockScreenOnServerResponse)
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


		private void updateState()
		{
			var hangarMan = HangarManager.Instance;

			var shipId = hangarMan.SelectedShipId;

			var ship = PlayerShipManager.Instance.GetById(shipId);

			ShipName.text = ship.Name;
			TechLevel.SetText(hangarMan.GetTechLevel(shipId).ToString());

			if(levelEntries != null)
			{
				for(int i = 0; i < levelEntries.Length; i++)
				{
					var entry = levelEntries[i];
					var level = hangarMan.GetLevel(shipId, entry.Type);

					var unlocked = hangarMan.IsUpgradeUnlocked(shipId, entry.Type);
					var upgradeInProgress = hangarMan.IsUpgradeInProgress(shipId, entry.Type);
					var upgradeable = hangarMan.isUpgradeable(shipId, entry.Type);
					var balancing = ship.Balancing.GetBalancing(entry.Type);

					// An upgrade in progress shows the countdown and the fast-forward cost. An
					// upgrade not yet unlocked shows State.Default with the unlock cost, and an
					// unlocked one shows State.Locked with the upgrade cost. Anything not
					// upgradeable is Maxed, with its buttons hidden.
					if(upgradeable)
					{
						if(upgradeInProgress)
						{
							entry.SetState(ShipLevelEntry.State.Upgrading);
							entry.UpgradeButtons.SetFastForwardMode(hangarMan.GetFastForwardCost(shipId, entry.Type));
							entry.SetUpgrade(hangarMan.GetUpgradeCompletionTime(shipId, entry.Type));

						}
						else if(!unlocked)
						{
							entry.SetState(ShipLevelEntry.State.Default);
							entry.UpgradeButtons.SetUpgradeMode(hangarMan.GetUnlockCost(shipId, entry.Type));
						}
						else
						{
							entry.SetState(ShipLevelEntry.State.Locked);
							entry.UpgradeButtons.SetUpgradeMode(hangarMan.GetUpgradeCost(shipId, entry.Type));
						}
					}
					else
					{
						entry.SetState(ShipLevelEntry.State.Maxed);
					}

					// SetLevel runs after SetState because it reads the entry's state to decide
					// whether the current pip blinks; a type not yet unlocked shows level 0.
					if(unlocked)
					{
						entry.SetLevel(level);
					}
					else
					{
						entry.SetLevel(0);
					}
				}
			}
		}

		public override void Show()
		{
			// The first call runs before entries exist and only fills the ship name and tech
			// level; the second, after the entries are built, fills them too.
			updateState();

			HangarManager.Instance.HangarUpdated += onHangarUpdated;
			WalletManager.Instance.CurrencyChanged += onCurrencyChanged;

			if(Config != null)
			{

				levelEntries = new ShipLevelEntry[Config.Length];
				for(int i = 0; i < Config.Length; i++)
				{
					var go = (GameObject)GameObject.Instantiate(EntryPrefab.gameObject, Vector3.zero, Quaternion.identity);
					// Parenting with worldPositionStays false keeps the prefab's local layout
					// inside the container.
					go.transform.SetParent(Config[i].Container, false);
					var entry = go.GetComponent<ShipLevelEntry>();
					entry.SetLevelType(PlayerShipManager.Instance.GetShipLevelConfig(Config[i].Type));
					entry.UpgradeButtonClicked += onUpgradeButtonClicked;
					entry.FastForwardButtonClicked += onFastForwardButtonClicked;
					entry.InfoButtonClicked += onInfoButtonClicked;


					// Every tutorial-aware button in the new row gets this type's prefix.
					GameUtil.OnAllComponents<TutorialAwareButton>(go, true, (TutorialAwareButton _btn) => 
					{
						_btn.setPrefix(Config[i].tutorialIdPrefix);
					});



					levelEntries[i] = entry;
				}
			}

			updateState();

			
		}

		private void ShowNotEnoughCreditsOverlay(int creditsNeeded)
		{
			var conf = new NotEnoughCreditsOverlay.Config();
			conf.requiredCredits = creditsNeeded;
			conf.closeButtonCallback = () => 
			{
				ScreenController.Instance.PopOverlay();	
			};
			conf.shopButtonCallback = () => 
			{
				ScreenController.Instance.PopOverlay();	
				ScreenController.Instance.PushScreen(ShopScreen, null);	
			};

			ScreenController.Instance.PushOverlay(NotEnoughCreditsOverlay, conf);
		}

		private void onFastForwardButtonClicked(ShipLevelEntry _shipLevelEntry)
		{
			var hangarMan = HangarManager.Instance;

			var shipId = hangarMan.SelectedShipId;

			var cost = hangarMan.GetFastForwardCost(shipId, _shipLevelEntry.Type);

			// Example: a cost of 500 with 320 in the wallet opens the overlay asking for 180, and
			// no command is sent.
			if(cost > WalletManager.Instance.Currency)
			{
				ShowNotEnoughCreditsOverlay(cost - WalletManager.Instance.Currency);
				return;
			}

			// Clicks stay blocked until onServerResponse sees the next ship or hangar response;
			// the loading screen is hidden by the queue callback instead.
			blockClicksTillResponse();

			var command = new FastForwardTechCommand(LocalDataManager.Instance.GetUserId());
			command.SetUpgrade(shipId, _shipLevelEntry.Type);

			ScreenController.Instance.ShowLoadingScreen();
			ServerQueue.Instance.QueueCommand(command, () => 
			{
				ScreenController.Instance.HideLoadingScreen();
			});
		}

		private void onInfoButtonClicked(ShipLevelEntry _shipLevelEntry)
		{
			Info.SetText(PlayerShipManager.Instance.GetShipLevelConfig(_shipLevelEntry.Type).Description);
		}

		private void onUpgradeButtonClicked(ShipLevelEntry _shipLevelEntry)
		{
			var hangarMan = HangarManager.Instance;
			var shipId = hangarMan.SelectedShipId;

			var cost = 0;
			// Unlocked types pay the upgrade cost and others the unlock cost, matching the cost
			// updateState puts on the button.
			if(hangarMan.IsUpgradeUnlocked(shipId, _shipLevelEntry.Type))
			{
				cost = hangarMan.GetUpgradeCost(shipId, _shipLevelEntry.Type);
			}
			else
			{
				cost = hangarMan.GetUnlockCost(shipId, _shipLevelEntry.Type);
			}


			if(cost > WalletManager.Instance.Currency)
			{
				ShowNotEnoughCreditsOverlay(cost - WalletManager.Instance.Currency);
				return;
			}

			blockClicksTillResponse();

			var command = new UpgradeTechCommand(LocalDataManager.Instance.GetUserId(), HangarManager.Instance.SelectedShipId, _shipLevelEntry.Type);

			ScreenController.Instance.ShowLoadingScreen();
			ServerQueue.Instance.QueueCommand(command, () => 
				{
					ScreenController.Instance.HideLoadingScreen();
				});
		}

		private void onCurrencyChanged(int _currency)
		{
			updateState();
		}


		/// <summary>
		/// Removes the subscriptions made in Init and Show.
		/// </summary>
		private void OnDestroy()
		{
			HangarManager.Instance.HangarUpdated -= onHangarUpdated;
			WalletManager.Instance.CurrencyChanged -= onCurrencyChanged;

			ServerQueue.Instance.RemoveHandler<ShipResponse>(onServerResponse);
			ServerQueue.Instance.RemoveHandler<HangarResponse>(onServerResponse);
		}



		private void onHangarUpdated()
		{
			updateState();
		}

		public override void FadeIn(Action _callback)
		{
			animationComp.Play(FadeInAnim.name);
			animEndedCallback = _callback;

			cameraEasing = new aldetor.util.Vector3Easing(mainCamera.transform.rotation.eulerAngles, CameraRotation, CameraAnimTime, CameraEasing);
		}

		public override void FadeOut(Action _callback)
		{
			animationComp.Play(FadeOutAnim.name);
			animEndedCallback = _callback;

			cameraEasing = new aldetor.util.Vector3Easing(mainCamera.transform.rotation.eulerAngles, originalCameraRotation, CameraAnimTime, CameraEasing);
		}

		public override SerializableData Serialize()
		{
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data)
		{

		}

		private void Update()
		{
			if(simpletTouchController.TouchState != TouchState.None)
			{
				hangarShipComp.StopRotation();
				// A drag across the full screen width turns the ship 180 degrees in the opposite
				// direction: on a 1080 px screen, a 108 px drag turns it by -18.
				hangarShipComp.Rotate((-simpletTouchController.TouchDelta.x/Screen.width) * 180);
			}
			else
			{
				// Automatic rotation resumes as soon as no touch is active.
				hangarShipComp.StartRotation();
			}

			// The fade callback fires on the first frame the clip is no longer playing, and is
			// cleared before it runs so it fires once.
			if(animEndedCallback != null && !animationComp.isPlaying)
			{
				var handle = animEndedCallback;
				animEndedCallback = null;
				handle();
			}

			if(cameraEasing != null)
			{
				cameraEasing.Increase(Time.deltaTime);
				// The easing works on Euler angles, which are turned back into a rotation every
				// frame.
				mainCamera.transform.rotation = Quaternion.Euler(cameraEasing.Current);
				if(cameraEasing.EndReached)
				{
					cameraEasing = null;
				}
			}


			// Fast-forward costs are refreshed every frame for upgrades still running, so the
			// button follows GetFastForwardCost without waiting for a hangar update.
			if(levelEntries != null)
			{
				var hangarMan = HangarManager.Instance;
				var shipId = hangarMan.SelectedShipId;

				for(int i = 0; i < levelEntries.Length; i++)
				{
					var entry = levelEntries[i];

					var upgradeInProgress = hangarMan.IsUpgradeInProgress(shipId, entry.Type);
					var upgradeable = hangarMan.isUpgradeable(shipId, entry.Type);

					if (upgradeable && upgradeInProgress)
					{
						entry.UpgradeButtons.SetFastForwardMode(hangarMan.GetFastForwardCost(shipId, entry.Type));
					}
				}
			}
		}
	}
}
