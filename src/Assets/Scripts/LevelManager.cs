/*
 * Runs one mission scene from setup to its end as a scene singleton. Start resets and creates
 * shared managers, reads the mission config for the active scene, and builds and levels the player
 * ship. It then wires the scene's CommandGroups into a ComboCounter, shares the mission's
 * collectable stars among them and waits for the first touch to begin play. Group completions flow
 * through the combo counter into the points multiplier, and when every counted group is done a
 * victory path warps the ship out and ends the level; player explosion and death lead to failure
 * or, in tutorials, back to the Hangar scene. Several steps are scheduled by method name through
 * Invoke, so those methods must keep their names.
 */
using CoLib;
using aldetor;
using aldetor.balancing;
using aldetor.environment;
using aldetor.server;
using aldetor.server.command;
using aldetor.telemetry;
using aldetor.ui;
using System;
using System.Collections.Generic;
using UnityEngine;
using SceneManagement = UnityEngine.SceneManagement.SceneManager;

namespace aldetor
{
    /// <summary>
    /// Expects one per scene; any extra copy destroys itself at the start of Start.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        /// <summary>
        /// Created in Start and holding the mission config plus the enemy and beacon totals that
        /// assignStars fills in; OnLevelEnd hands it to the quest checks and the end screen.
        /// </summary>
        private MissionMetaInformation missionMeta;

        [Header("Screens")]
        public IScreen MissionSuccededOverlay;
        public IScreen MissionFailedOverlay;

        [Header("Mission Category")]
        public balancing.MissionCategory category;
        public float StartPosition;

        [Header("Ship Level")]
        public int HealthLevel = 1;
        public int ShieldLevel = 1;
        public int EnergyLevel = 1;
        public int MagnetLevel = 1;
        public int FocusWeaponLevel = 1;
        public int AreaWeaponLevel = 1;
        public int SecondaryWeaponLevel = 1;
        public int Ability1;
        public int Ability2;
        public int Ability3;

        public string DefaultPlayerShip;
        /// <summary>
        /// Each prefab yields a quality-specific collectable through GetCollectable; Start pools
        /// 130 small and 70 big ones for SpawnCollectables.
        /// </summary>
        public QualityAwareCollectable CollectableStarPrefab;
        public QualityAwareCollectable CollectableStarPrefabBig;
        public UniqueId WeaponPowerupPrefab;
        private TouchController touchController;
        /// <summary>
        /// Pooled 50 times in Start and handed out one per enemy by addHudElemForEnemy.
        /// </summary>
        public UniqueId HealthHUD;
        /// <summary>
        /// Copied from the mission config in Start.
        /// </summary>
        private bool isTutorialMission;

        private TimeManager timeManager;
        private PlayerShip playerShip;
        private ComboCounter comboCounter;
        /// <summary>
        /// Maps each enemy object to the health bar shown for it, so removeHudElemForEnemy can
        /// release the matching bar.
        /// </summary>
        private Dictionary<GameObject, GameObject> healthBars = new Dictionary<GameObject, GameObject>();
        private HudController hudController;
        private Canvas canvas;

        /// <summary>
        /// Set by the first LevelManager to run Start and cleared in OnDestroy; static helpers such
        /// as EnemyBaseLevel read it directly.
        /// </summary>
        public static LevelManager Instance;

        public bool IsTutorialMission
        {
            get
            {
                return isTutorialMission;
            }
        }

        /// <summary>
        /// Chooses the active category: the one selected through MissionManager when GameContext is
        /// initialized, otherwise the inspector field. Start, assignStars and OnLevelEnd use it to
        /// filter command groups and choose rewards.
        /// </summary>
        public aldetor.balancing.MissionCategory Category
        {
            get
            {
                if (GameContext.Initialized)
                {
                    return MissionManager.Instance.SelectedMissionCategory;
                }

                return category;
            }
        }

        public PlayerShip Player
        {
            get
            {
                return playerShip;
            }
        }

        public void AddPoints(float _points)
        {
            PointsManager.Instance.AddPoints(_points);
        }

        private int enemyBaseLevel;
        private bool enemyBaseLevelReadOnly;

        /// <summary>
        /// Reads through Instance, so it throws until a LevelManager has run Start and assigned
        /// itself.
        /// </summary>
        public static int EnemyBaseLevel
        {
            get
            {
                return Instance.enemyBaseLevel;
            }
        }

        /// <summary>
        /// Ignored while enemyBaseLevelReadOnly is true; otherwise the latest call wins.
        /// </summary>
        public void SetEnemyBaseLevel(int _level)
        {
            if (enemyBaseLevelReadOnly)
                return;

            enemyBaseLevel = _level;
        }

        public void addHudElemForEnemy(GameObject _obj)
        {
            // Takes a health bar from the pool, points it at the enemy's Destructible and attaches
            // it to the overlay's health bar layer. Dictionary.Add throws if the same enemy is
            // registered twice without being removed in between.
            GameObject obj = PooledObjectManager.GetManagedObjectById(HealthHUD.ID, Vector3.zero, Quaternion.identity);
            obj.GetComponent<EnemyHealthBar>().SetTarget(_obj.GetComponent<Destructible>());
            InGameOverlaysController.Instance.AttachToHealthBarLayer(obj.transform);
            healthBars.Add(_obj, obj);
        }

        public void removeHudElemForEnemy(GameObject _obj)
        {
            // An enemy without a bar is skipped, so repeated calls for one enemy have no further
            // effect.
            if (healthBars.ContainsKey(_obj))
            {
                GameObject obj = healthBars[_obj];
                PooledObjectManager.ReleaseManagedObject(obj);
                healthBars.Remove(_obj);
            }
        }

        public static void SetEnemyHighlight(bool _on)
        {
            EnemyManager.Instance.SetEnemyHighlight(_on);
        }

        private Dictionary<int, Destructible> enemies = new Dictionary<int, Destructible>();

        /// <summary>
        /// Spawns _count pooled objects of _objectId where the line from the main camera through
        /// _pos meets the ground plane y = 0, so they appear under the screen position of _pos
        /// rather than at its height. Each gets a yaw of a shared random start angle (0 to 359)
        /// plus its own offset from -90 to 89, spreading the group across about half a circle. A
        /// _count of zero spawns nothing.
        /// </summary>
        private void spawnColectableInternal(UniqueId _objectId, Vector3 _pos, int _count)
        {
            Vector3 ro = Camera.main.transform.position;
            Ray r = new Ray(ro, (_pos - ro).normalized);
            Plane p = new Plane(Vector3.up, Vector3.zero);
            float distanceFromCameraToPlane = 0f;
            // The bool result is not read; only the distance along the ray is used to build the
            // ground point.
            p.Raycast(r, out distanceFromCameraToPlane);
            Vector3 at = r.origin + (r.direction * distanceFromCameraToPlane);

            if (CollectableStarPrefab != null)
            {
                int startAngle = UnityEngine.Random.Range(0, 360);
                for (int i = 0; i < _count; i++)
                {
                    PooledObjectManager.GetManagedObjectById(_objectId.ID, at, Quaternion.Euler(0, startAngle + UnityEngine.Random.Range(-90, 90), 0));
                }
            }
        }

        /// <summary>
        /// Splits a star value of _count into big stars worth five each and small stars for the
        /// rest, so the spawned value stays _count. About three quarters of the value goes into big
        /// stars: for 12, 9 / 5 floors to 1 big and 12 - 5 = 7 small; for 20, 15 / 5 gives 3 big
        /// and 5 small.
        /// </summary>
        public void SpawnCollectables(Vector3 _pos, int _count)
        {
            float bigStars = _count * 0.75f;
            bigStars = Mathf.FloorToInt(bigStars / 5);
            // Counts of 5 and 6 would floor to zero big stars (5 gives 3.75 / 5 = 0.75), so one
            // big star is forced; 5 then leaves 0 small stars. Below 5 only small stars spawn.
            if ((bigStars == 0) && (_count >= 5))
            {
                bigStars = 1;
            }
            float smallStars = _count - 5 * bigStars;

            // The collectable variant comes from the current CollectableQuality, the same lookup
            // Start uses when pooling them.
            spawnColectableInternal(CollectableStarPrefab.GetCollectable(QualityManager.Instance.CollectableQuality), _pos, (int)smallStars);
            spawnColectableInternal(CollectableStarPrefabBig.GetCollectable(QualityManager.Instance.CollectableQuality), _pos, (int)bigStars);
        }

        public void SpawnPowerup(Vector3 _pos)
        {
            spawnColectableInternal(WeaponPowerupPrefab, _pos, 1);
        }

        /// <summary>
        /// Keeps the first LevelManager as Instance; any later one destroys its own GameObject and
        /// returns false so Start stops before touching shared managers. A repeated call on the
        /// kept instance returns true.
        /// </summary>
        private bool cleanupDuplicateInstances()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance.GetInstanceID() != this.GetInstanceID())
            {
                Destroy(this.gameObject);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates FPSTelemetry and the environment, collectable item and projectile managers on
        /// new GameObjects when none is found, and adds QualityAwareCamera to the main camera. It
        /// also resets the enemy, points and weapon managers and caches the touch, time, HUD and
        /// canvas components that later methods use without searching again.
        /// </summary>
        private void ensureComponents()
        {
            FPSTelemetry fps = FindObjectOfType<FPSTelemetry>();
            if (!fps)
            {
                GameObject go = new GameObject("FpsTelemetry");
                go.AddComponent<FPSTelemetry>();
            }

            EnemyManager.Instance.Reset();
            PointsManager.Instance.Reset();
            WeaponManager.Instance.Reset();

            touchController = FindObjectOfType<TouchController>();
            timeManager = FindObjectOfType<TimeManager>();
            hudController = FindObjectOfType<HudController>();
            canvas = FindObjectOfType<Canvas>();

            EnvironmentManagerBehaviour envManager = FindObjectOfType<EnvironmentManagerBehaviour>();
            if (!envManager)
            {
                GameObject go = new GameObject("EnvironmentManager");
                go.AddComponent<EnvironmentManagerBehaviour>();
            }

            CollectableItemManagerBehaviour collManager = FindObjectOfType<CollectableItemManagerBehaviour>();
            if (!collManager)
            {
                GameObject go = new GameObject("CollectableItemManager");
                go.AddComponent<CollectableItemManagerBehaviour>();
            }

            ProjectileManagerBehaviour projManager = FindObjectOfType<ProjectileManagerBehaviour>();
            if (!projManager)
            {
                GameObject go = new GameObject("ProjectileManager");
                go.AddComponent<ProjectileManagerBehaviour>();
            }

            // Camera.main must exist here; a scene without a MainCamera-tagged camera throws on
            // the next line.
            Camera c = Camera.main;
            QualityAwareCamera qac = c.GetComponent<QualityAwareCamera>();
            if (!qac)
            {
                c.gameObject.AddComponent<QualityAwareCamera>();
            }
        }

        /// <summary>
        /// Builds the selected ship, applies speed, damping and balancing from its ShipConfig, then
        /// sets stat, weapon and ability levels from one of two sources. With _useInstanceSettings
        /// the inspector fields are used and ten of each of the three consumable abilities are
        /// granted through the inventory; otherwise levels and unlocks come from HangarManager for
        /// the selected ship. conf.Abilities must hold at least three entries.
        /// </summary>
        private void initializePlayerShip(bool _useInstanceSettings)
        {
            // playerShip instantiation
            ShipConfig conf = PlayerShipManager.Instance.SelectedShip;
            GameObject playerShipGo = PlayerShipManager.Instance.InstantiateShip(conf.id);
            PooledObjectManager.PoolObjects(playerShipGo);
            playerShip = playerShipGo.GetComponent<PlayerShip>();
            playerShip.Speed = conf.Speed;
            playerShip.Damping = conf.Damping;
            playerShip.SetBalancing(conf.Balancing);

            // player ship level setup 
            int focusWeaponLevel = 0;
            int areaWeaponLevel = 0;
            int secondaryWeaponLevel = 0;

            // These flags, not the levels, decide whether the area and secondary weapons are
            // attached at all.
            bool areaWeaponUpgraded = false;
            bool secondaryWeaponUpgraded = false;

            int ability1Level = 0;
            int ability2Level = 0;
            int ability3Level = 0;

            if (_useInstanceSettings)
            {
                // mission is called from within editor or is a tutorial, have to do manual mapping of player level
                playerShip.SetHealthLevel(HealthLevel);
                playerShip.SetShieldLevel(ShieldLevel);
                playerShip.SetEnergyGeneratorLevel(EnergyLevel);
                playerShip.SetMagnetLevel(MagnetLevel);

                focusWeaponLevel = FocusWeaponLevel;
                areaWeaponLevel = AreaWeaponLevel;
                secondaryWeaponLevel = SecondaryWeaponLevel;

                // On this path a level of zero means the weapon is not fitted; AreaWeaponLevel 0
                // leaves the ship without an area weapon.
                areaWeaponUpgraded = AreaWeaponLevel > 0;
                secondaryWeaponUpgraded = SecondaryWeaponLevel > 0;

                ability1Level = Ability1;
                ability2Level = Ability2;
                ability3Level = Ability3;

                InventoryManager.Instance.CheatAbilityItem(conf.Abilities[0], 10);
                InventoryManager.Instance.CheatAbilityItem(conf.Abilities[1], 10);
                InventoryManager.Instance.CheatAbilityItem(conf.Abilities[2], 10);
            }
            else
            {
                HangarManager hm = HangarManager.Instance;
                string selectedShip = hm.SelectedShipId;

                // Health level is fixed at 1 on this path; only shield, energy and magnet come
                // from the hangar.
                playerShip.SetHealthLevel(1);
                playerShip.SetShieldLevel(hm.GetLevel(selectedShip, ShipLevelType.Shield));
                playerShip.SetEnergyGeneratorLevel(hm.GetLevel(selectedShip, ShipLevelType.Energy));
                playerShip.SetMagnetLevel(hm.GetLevel(selectedShip, ShipLevelType.Magnet));

                focusWeaponLevel = hm.GetLevel(selectedShip, ShipLevelType.FocusWeapon);
                areaWeaponLevel = hm.GetLevel(selectedShip, ShipLevelType.AreaWeapon);
                secondaryWeaponLevel = hm.GetLevel(selectedShip, ShipLevelType.SecondaryWeapon);

                areaWeaponUpgraded = hm.IsUpgradeUnlocked(selectedShip, ShipLevelType.AreaWeapon);
                secondaryWeaponUpgraded = hm.IsUpgradeUnlocked(selectedShip, ShipLevelType.SecondaryWeapon);

                // A locked ability gets level 0, which is still passed to SetAbilityLevel like any
                // other level.
                if (!hm.IsAbilityUnlocked(selectedShip, conf.Abilities[0].id))
                {
                    ability1Level = 0;
                }
                else
                {
                    ability1Level = hm.GetAbilityLevel(selectedShip, conf.Abilities[0].id);
                }

                if (!hm.IsAbilityUnlocked(selectedShip, conf.Abilities[1].id))
                {
                    ability2Level = 0;
                }
                else
                {
                    ability2Level = hm.GetAbilityLevel(selectedShip, conf.Abilities[1].id);
                }

                if (!hm.IsAbilityUnlocked(selectedShip, conf.Abilities[2].id))
                {
                    ability3Level = 0;
                }
                else
                {
                    ability3Level = hm.GetAbilityLevel(selectedShip, conf.Abilities[2].id);
                }
            }

            playerShip.SetWeaponLevel(WeaponType.Focus, focusWeaponLevel);
            playerShip.SetWeaponLevel(WeaponType.Area, areaWeaponLevel);
            playerShip.SetWeaponLevel(WeaponType.Secondary, secondaryWeaponLevel);


            playerShip.SetAbilityLevel(conf.Abilities[0], ability1Level);
            playerShip.SetAbilityLevel(conf.Abilities[1], ability2Level);
            playerShip.SetAbilityLevel(conf.Abilities[2], ability3Level);

            // ship weapon initializing
            PlayerWeaponConfig focusWeapon = conf.GetFocusWeaponConfig(focusWeaponLevel);
            if (focusWeapon)
            {
                WeaponManager.Instance.AttachWeaponToShip(playerShip, WeaponType.Focus, focusWeapon);
            }

            if (areaWeaponUpgraded)
            {
                PlayerWeaponConfig areaWeapon = conf.GetAreaWeaponConfig(areaWeaponLevel);
                if (areaWeapon)
                {
                    WeaponManager.Instance.AttachWeaponToShip(playerShip, WeaponType.Area, areaWeapon);
                }
            }

            if (secondaryWeaponUpgraded)
            {
                PlayerWeaponConfig secondaryWeapon = conf.GetSecondaryWeaponConfig(secondaryWeaponLevel);
                if (secondaryWeapon)
                {
                    Debug.Log(secondaryWeapon.name);
                    WeaponManager.Instance.AttachWeaponToShip(playerShip, WeaponType.Secondary, secondaryWeapon);
                }
            }

            // Both calls run after every weapon is attached, so they act on the fully equipped
            // ship.
            GameUtil.SetWeaponStateRecursive(playerShip.gameObject, false, true);

            GameUtil.NotifyBalancingAware(playerShip.gameObject);
        }


        /// <summary>
        /// Setup order matters: the duplicate check comes first so a second manager never resets
        /// shared state, managers are reset before the ship is built, missionMeta.missionConfig is
        /// set before assignStars reads it, and groups are configured before their events are
        /// wired. Start ends with time at game speed and the touch controller in intro mode,
        /// waiting for the first touch.
        /// </summary>
        void Start()
        {

            if (!cleanupDuplicateInstances())
            {
                return;
            }

            // Starts as false; only OnLevelEnd writes the real outcome.
            GameContext.Instance.SetState("LAST_MISSION_WON", false);
            GameContext.Instance.IgnoreSuspends();

            ensureComponents();

            missionMeta = new MissionMetaInformation();
            MissionConfig mission = MissionManager.Instance.GetMissionConfig(SceneManagement.GetActiveScene());

            MusicManager.Instance.PlayLooping(mission.BackgroundMusic);

            missionMeta.missionConfig = mission;
            this.isTutorialMission = mission.TutorialMission;

            comboCounter = new ComboCounter();

            QualityManager.Instance.ApplyGlobalSettings();

            PooledObjectManager.PoolObject(HealthHUD, 50);

            PointsDisplay pointsDisplay = FindObjectOfType<PointsDisplay>();
            // Tutorials hide the points display instead of binding it.
            if (IsTutorialMission)
            {
                pointsDisplay.gameObject.SetActive(false);
            }
            else
            {
                pointsDisplay.Bind(PointsManager.Instance);
            }

            // Inspector levels apply when the scene was started without an initialized GameContext
            // or when the mission is a tutorial; otherwise the hangar's saved progress applies.
            bool useInstance = (!GameContext.Initialized) || (mission.TutorialMission);

            initializePlayerShip(useInstance);
            touchController.EnableTouches();

            CommandGroup[] groups = FindObjectsOfType<CommandGroup>();

            GameObject path = GameObject.FindGameObjectWithTag("LevelPath");
            // Only groups at or below the active category that start neither on player death nor
            // on victory count toward the combo counter; each has its combo configured with 1 and
            // reports its completion through onCommandGroupCompleted.
            for (int i = 0; i < groups.Length; i++)
            {
                if ((groups[i].Category <= this.Category) && (groups[i].StartBehaviour != CommandGroupStartBehaviour.PlayerDeath) && (groups[i].StartBehaviour != CommandGroupStartBehaviour.PlayerWon))
                {
                    comboCounter.ConfigureGroup(groups[i].Combo, 1);
                    groups[i].CommandGroupCompleted += onCommandGroupCompleted;
                }
            }

            // This second pass covers every group of the active category, including death and
            // victory groups, and pools their prefetch objects.
            for (int i = 0; i < groups.Length; i++)
            {
                if (groups[i].Category <= this.Category)
                {
                    PooledObjectManager.PoolObjects(groups[i].GetPrefetchObjects());

                    if (groups[i].StartBehaviour == CommandGroupStartBehaviour.Position)
                    {
                        // Position-started groups activate when the player reaches the distance
                        // along the LevelPath spline nearest to the group's position, so a scene
                        // with such groups needs an object tagged LevelPath.
                        float distance = SplineUtil.getNearestDistance(path.GetComponent<Spline>(), groups[i].transform.position);
                        // Copying into cg gives each lambda its own group; capturing groups[i]
                        // would read i when the action fires, after the loop has finished.
                        CommandGroup cg = groups[i];
                        Player.AddPositionAction(distance, () => cg.Activate());
                    }
                }
            }
            comboCounter.ComboCompleted += onComboCompleted;
            comboCounter.AllGroupsCompleted += onAllGroupsCompleted;

            // Runs after missionMeta.missionConfig is set because it reads the star total from it.
            assignStars(groups);

            PooledObjectManager.PoolObject(CollectableStarPrefab.GetCollectable(QualityManager.Instance.CollectableQuality), 130);
            PooledObjectManager.PoolObject(CollectableStarPrefabBig.GetCollectable(QualityManager.Instance.CollectableQuality), 70);
            PooledObjectManager.PoolObject(WeaponPowerupPrefab, 10);

            hudController.shipStats.Bind(playerShip);

            // Deferred with Invoke so ability setup runs after Start returns; the string must
            // match the method name.
            Invoke("initAbilities", 0.001f);

            // Pause is enabled only after the loading fade finishes; non-tutorial missions use the
            // fade variant with a button.
            if (LoadingCanvas.Instance)
            {
                if (!mission.TutorialMission)
                {
                    LoadingCanvas.Instance.FadeToTansparentWithButton(0.5f, () => { hudController.EnablePause(); });
                }
                else
                {
                    LoadingCanvas.Instance.FadeToTansparent(0.5f, () => { hudController.EnablePause(); });
                }
            }

            Player.StartIdleAnimation();

            // onTouch unsubscribes itself, so only the first touch starts the mission.
            touchController.Touched += onTouch;
            touchController.SwitchMode(TouchMode.Intro);

            timeManager.SetTimeScale(TimeManager.GameSpeed);

            if (mission.TutorialMission)
            {
                hudController.shipStats.FadeOut();
            }
        }

        /// <summary>
        /// Handles the first touch of the intro: fades the scrolling backgrounds, enables the
        /// consumable ability buttons that initAbilities left disabled, fades out the ability HUD
        /// and stops the idle animation. Non-tutorial missions also queue a StartMissionCommand
        /// with the user id and mission config.
        /// </summary>
        private void onTouch()
        {
            touchController.Touched -= onTouch;
            ScrollingBackground[] bgs = FindObjectsOfType<ScrollingBackground>();
            for (int i = 0; i < bgs.Length; i++)
            {
                bgs[i].FadeOut();
            }

            GameUtil.OnAllComponents<ConsumableAbility>(Player.gameObject, true, (_obj) =>
            {
                _obj.EnableButton();
            });

            hudController.FadeOutAbilities();
            timeManager.SetTimeScale(TimeManager.GameSpeed);
            Player.StopIdleAnimation();

            if (!missionMeta.missionConfig.TutorialMission)
            {
                StartMissionCommand start = new StartMissionCommand(LocalDataManager.Instance.GetUserId());
                start.SetMission(missionMeta.missionConfig);

                ServerQueue.Instance.QueueCommand(start, null);
            }

        }

        /// <summary>
        /// Builds ability objects under the player ship and their buttons in the AbilityGroup. The
        /// first loop covers the ship's three consumable abilities, creating only unlocked ones and
        /// showing the inventory count on each button, which starts disabled until onTouch. The
        /// second loop takes up to three ids from AutoEquip.Calculate, configures each against the
        /// ship's energy generator and places its button by list order.
        /// </summary>
        private void initAbilities()
        {
            AbilityGroup group = FindObjectOfType<AbilityGroup>();

            ShipConfig conf = PlayerShipManager.Instance.SelectedShip;

            for (int i = 0; i < 3; i++)
            {
                ConsumableAbilityConfig config = conf.Abilities[i];
                // Unlocks are read from HangarManager even when the ship was built from inspector
                // settings.
                if (HangarManager.Instance.IsAbilityUnlocked(conf.id, config.id))
                {
                    GameObject abilityInstance = Instantiate(config.Ability.gameObject);
                    abilityInstance.transform.SetParent(Player.transform, false);

                    ConsumableAbility ab = abilityInstance.GetComponent<ConsumableAbility>();
                    ab.Configure(conf, config);

                    PooledObjectManager.PoolObjects(abilityInstance);

                    GameObject buttonInstance = Instantiate(config.Button.gameObject);
                    aldetor.ui.CountableAbilityButton abBtn = buttonInstance.GetComponent<aldetor.ui.CountableAbilityButton>();
                    abBtn.SetCount(InventoryManager.Instance.GetAbilityCount(config.id));
                    ab.SetButton(abBtn);

                    ab.DisableButton();

                    group.SetConsumableAbility(i, abBtn);
                }
            }

            List<string> equipped = AutoEquip.Calculate();
            for (int i = 0; i < equipped.Count && i < 3; i++)
            {
                AbilityConfig abilityConfig = AbilityManager.Instance.GetById(equipped[i]);
                GameObject abilityInstance = Instantiate(abilityConfig.Ability.gameObject);
                abilityInstance.transform.SetParent(Player.transform, false);
                Ability ability = abilityInstance.GetComponent<Ability>();
                ability.Configure(abilityConfig, Player.EnergyGenerator);
                PooledObjectManager.PoolObjects(abilityInstance);

                AbilityButton abilityButton = Instantiate(abilityConfig.Button.gameObject).GetComponent<AbilityButton>();
                abilityButton.SetEnergy(abilityConfig.EnergyCost);
                ability.SetButton(abilityButton);
                // List index picks the slot: 0 to Ability1, 1 to Ability2, 2 to Ability3; the loop
                // bound keeps i below 3.
                if (i == 0) group.SetAbility1(abilityButton); else if (i == 1) group.SetAbility2(abilityButton); else group.SetAbility3(abilityButton);
            }
            FindObjectOfType<EnergyUI>().Bind(Player.EnergyGenerator);
        }

        /// <summary>
        /// Called when the combo counter reports every counted group done. The player is made
        /// invincible first, then either the scene's PlayerWon group plays out or, without one, the
        /// warp-out is scheduled at once. When several groups start on victory, the loop keeps the
        /// last one found.
        /// </summary>
        private void onAllGroupsCompleted()
        {
            CommandGroup[] groups = FindObjectsOfType<CommandGroup>();

            CommandGroup winGroup = null;

            Player.MakeInvincible();

            for (int i = 0; i < groups.Length; i++)
            {
                if (groups[i].StartBehaviour == CommandGroupStartBehaviour.PlayerWon)
                {
                    winGroup = groups[i];
                }
            }

            if (winGroup != null)
            {
                winGroup.CommandGroupCompleted += (_group, _enemies, _killedEnemies) =>
                {
                    // Warp-out after 3 seconds and level end after 4, both scheduled by name, so
                    // WarpOut and SuccessfullLevel must keep these names.
                    Invoke("WarpOut", 3);
                    Invoke("SuccessfullLevel", 4);
                };
                winGroup.Activate();

            }
            else
            {
                Invoke("WarpOut", 3);
                Invoke("SuccessfullLevel", 4);
            }
        }

        /// <summary>
        /// Reached only through Invoke by name.
        /// </summary>
        private void WarpOut()
        {
            TouchController tc = FindObjectOfType<TouchController>();
            tc.IgnoreTouches();

            Instance.Player.WarpOut();
        }

        private void SuccessfullLevel()
        {
            this.OnLevelEnd(true);
        }

        /// <summary>
        /// Shows "killed of total" for ordinary waves but not for beacon or boss combos. A fully
        /// cleared combo raises the points multiplier and any miss resets it: 10 of 10 raises it
        /// while 9 of 10 resets it.
        /// </summary>
        private void onComboCompleted(ComboGroup _comboGroup, ComboCounterData _stats)
        {
            if (_comboGroup != ComboGroup.Combo_Beacon && _comboGroup != ComboGroup.Combo_Boss)
            {
                FindObjectOfType<HudController>().ShowEnemyWaveResult(_stats.killedEnemies + " of " + _stats.totalEnemies);
            }

            if (_stats.killedEnemies == _stats.totalEnemies)
            {
                PointsManager.Instance.IncreaseMultiplier();
            }
            else
            {
                PointsManager.Instance.ResetMultiplier();
            }
        }

        /// <summary>
        /// Forwards each counted group's result to the combo counter; only groups subscribed in
        /// Start reach here.
        /// </summary>
        private void onCommandGroupCompleted(CommandGroup _commandGroup, int _totalEnemies, int _killedEnemies)
        {
            comboCounter.MarkCompletedGroup(_commandGroup.Combo, _totalEnemies, _killedEnemies);
        }

        /// <summary>
        /// Shares the mission's collectable stars for the active category among qualifying groups
        /// in proportion to each group's CollectableStarDistribution, totalling enemy and beacon
        /// counts into missionMeta on the way. Groups are handled from smallest to largest share so
        /// the rounding remainder lands on the last group.
        /// </summary>
        private void assignStars(CommandGroup[] _groups)
        {
            float groupStarDistributionCount = 0;

            List<SortableObject<CommandGroup>> groups = new List<SortableObject<CommandGroup>>();

            missionMeta.EnemyCount = 0;
            missionMeta.BeaconCount = 0;

            for (int i = 0; i < _groups.Length; i++)
            {
                if (_groups[i].Category <= this.Category)
                {
                    groupStarDistributionCount += _groups[i].CollectableStarDistribution;
                    missionMeta.EnemyCount += _groups[i].EnemyCount;
                    missionMeta.BeaconCount += _groups[i].BeaconCount;
                    groups.Add(new SortableObject<CommandGroup>() { Object = _groups[i], order = _groups[i].CollectableStarDistribution });
                }
            }

            groups.Sort((_obj1, _obj2) =>
            {
                return _obj1.order.CompareTo(_obj2.order);
            });

            float stars = missionMeta.missionConfig.GetCollectableStars(this.Category);

            float minStarFraction = stars / groupStarDistributionCount;
            for (int i = 0; i < groups.Count; i++)
            {
                int commandGroupStars = 0;
                SortableObject<CommandGroup> group = groups[i];
                // Groups with a distribution of 0 or below get no stars and take nothing from the
                // pool. Others get their share floored, at least 1 but never more than remain, and
                // the last group takes the rounded-up remainder. Example: 10 stars over shares 0,
                // 1 and 3 gives 2.5 per unit; the 0 group gets 0, the 1 group floors 2.5 to 2
                // leaving 8, and the last group gets 8.
                if (group.order > 0)
                {
                    float myStarFraction = minStarFraction * group.order;
                    if (myStarFraction < 1)
                    {
                        myStarFraction = 1;
                    }
                    if (i == groups.Count - 1)
                    {
                        // last group
                        commandGroupStars = Mathf.CeilToInt(stars);
                    }
                    else
                    {
                        commandGroupStars = Mathf.FloorToInt(Mathf.Min(myStarFraction, stars));
                    }

                    stars -= commandGroupStars;
                }

                group.Object.AssignCollectableStars(commandGroupStars);
            }
        }

        /// <summary>
        /// Called when the ship explodes, before death handling. Outside tutorials touches stop; in
        /// a tutorial the touch controller switches to its player-dead mode and stops changing
        /// time. Time scale returns to game speed with 0.3 as the second argument, and the ship's
        /// weapons are disabled.
        /// </summary>
        public void OnPlayerExplosion()
        {
            TouchController tc = FindObjectOfType<TouchController>();
            if (!missionMeta.missionConfig.TutorialMission)
            {
                tc.IgnoreTouches();
            }
            else
            {
                tc.SwitchMode(TouchMode.PlayerDead);
                tc.DontModifyTime();
            }

            TimeManager timeManager = FindObjectOfType<TimeManager>();
            timeManager.SetTimeScale(TimeManager.GameSpeed, 0.3f);

            WeaponManager.DisableAllWeapons(playerShip);
        }

        /// <summary>
        /// Chooses what follows death. In a tutorial the scene returns to the Hangar, and
        /// Tutorial_Mission_Completed is set first only when a PlayerDeath group exists and
        /// completes; outside tutorials the level ends as failed, after that group completes or at
        /// once. As in onAllGroupsCompleted, the last matching group wins.
        /// </summary>
        public void OnPlayerDeath()
        {
            if (missionMeta.missionConfig.TutorialMission)
            {
                CommandGroup[] groups = FindObjectsOfType<CommandGroup>();

                CommandGroup deathGroup = null;

                for (int i = 0; i < groups.Length; i++)
                {
                    if (groups[i].StartBehaviour == CommandGroupStartBehaviour.PlayerDeath)
                    {
                        deathGroup = groups[i];
                    }
                }

                CommandGroup.CoomandGroupCompletedDelegate del = (_group, _enemies, _killedEnemies) =>
                {
                    TouchController tc = FindObjectOfType<TouchController>();
                    tc.IgnoreTouches();

                    TutorialStateManager.Instance.SetBool("Tutorial_Mission_Completed", true);

                    ScreenController.Instance.FadeScreenToBlack(() =>
                    {
                        SceneManagement.LoadSceneAsync("Hangar");
                    });
                };

                if (deathGroup != null)
                {
                    deathGroup.CommandGroupCompleted += del;
                    deathGroup.Activate();
                }
                else
                {
                    ScreenController.Instance.FadeScreenToBlack(() =>
                    {
                        SceneManagement.LoadSceneAsync("Hangar");
                    });
                }
            }
            else
            {

                CommandGroup[] groups = FindObjectsOfType<CommandGroup>();

                CommandGroup deathGroup = null;

                for (int i = 0; i < groups.Length; i++)
                {
                    if (groups[i].StartBehaviour == CommandGroupStartBehaviour.PlayerDeath)
                    {
                        deathGroup = groups[i];
                    }
                }

                if (deathGroup != null)
                {
                    deathGroup.CommandGroupCompleted += (_group, _enemies, _killedEnemies) =>
                    {
                        OnLevelEnd(false);
                    };
                    deathGroup.Activate();
                }
                else
                {
                    OnLevelEnd(false);
                }
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// Records the outcome, builds the end-screen data and a CompleteMissionCommand, then
        /// pauses time and pushes MissionSuccededOverlay for success and failure alike. Every
        /// MissionQuestType is checked; a passed quest adds its reward to the command, and a quest
        /// already passed earlier in this category pays the alternative reward instead.
        /// </summary>
        public void OnLevelEnd(bool _succeeded)
        {
            GameContext.Instance.SetState("LAST_MISSION_WON", _succeeded);

            ui.LevelEndScreen.LevelEndScreenData data = new ui.LevelEndScreen.LevelEndScreenData();
            data.missionMeta = missionMeta;
            data.pointsManager = PointsManager.Instance;

            MissionConfig missionConfig = MissionManager.Instance.GetMissionConfig(SceneManagement.GetActiveScene());
            data.missionConfig = missionConfig;
            data.category = this.Category;

            data.Succeeded = _succeeded;

            CompleteMissionCommand completeCommand = new CompleteMissionCommand(LocalDataManager.Instance.GetUserId(), missionConfig.id, Category, _succeeded);

            // Coins start as collected stars and double with the credit doubler: 40 stars give 80
            // coins. A passed quest with a Currency reward of 25 would make that 105, while a
            // Points reward raises the score instead.
            int earnedCoinsOverAll = PointsManager.Instance.Stars;
            if (ModifierManager.Instance.HasCreditDoubler)
            {
                earnedCoinsOverAll += PointsManager.Instance.Stars;
            }

            int points = PointsManager.Instance.Points;
            int stars = PointsManager.Instance.Stars;
            int totalKilled = PointsManager.Instance.DestroyedEnemies;

            // The leaderboard gets the points before any quest reward is added.
            AchievementsManager.Instance.submitLeaderboardScore(missionConfig.id, points);
            
            Array values = Enum.GetValues(typeof(MissionQuestType));
            foreach (MissionQuestType questType in values)
            {
                bool success = MissionQuestManager.Instance.CheckQuest(PointsManager.Instance, missionMeta, questType);
                bool hasSucceededQuestAlready = MissionManager.Instance.HasSucceededQuest(missionConfig.id, Category, questType);

                RewardEntry reward = null;
                if (hasSucceededQuestAlready)
                {
                    reward = missionConfig.GetAlternativeReward(this.Category);
                }
                else
                {
                    reward = missionConfig.GetQuestReward(this.Category, questType);
                }
                data.SetQuest(questType, reward, success);
                if (success)
                {
                    completeCommand.SetQuest(questType);
                    completeCommand.AddItemReward(reward);
                    if (reward.Type == RewardType.Points)
                    {
                        points += reward.Amount;
                    }
                    else if (reward.Type == RewardType.Currency)
                    {
                        earnedCoinsOverAll += reward.Amount;
                    }
                }
            }

            completeCommand.SetCurrency(earnedCoinsOverAll);
            completeCommand.SetScore(points, stars, totalKilled);

            // Tutorial results are never sent to the server, although the command is still built.
            if (!missionConfig.TutorialMission)
            {
                ServerQueue.Instance.QueueCommand(completeCommand, null);
            }

            if (!_succeeded)
            {
                completeCommand.SetMissionFailedData(playerShip.FlownPathDistance, playerShip.DeathReason.ToString(), playerShip.DeathContext ?? new DeathContext());
            }

            TouchController tc = FindObjectOfType<TouchController>();
            tc.IgnoreTouches();

            TimeManager timeManager = FindObjectOfType<TimeManager>();
            timeManager.SetTimeScale(TimeManager.PauseSpeed, 0.3f);

            ScreenController.Instance.PushScreen(MissionSuccededOverlay, data);
        }

        /// <summary>
        /// Queues an AbortMissionCommand with the flown distance when the scene has a mission
        /// config, then fades to black and loads the Hangar scene whether or not a command was
        /// sent.
        /// </summary>
        public void AbortMission()
        {
            MissionConfig missionConfig = MissionManager.Instance.GetMissionConfig(SceneManagement.GetActiveScene());
            if (missionConfig)
            {
                AbortMissionCommand abort = new AbortMissionCommand(LocalDataManager.Instance.GetUserId());
                abort.SetMission(missionConfig, Category, Player.FlownPathDistance);
                ServerQueue.Instance.QueueCommand(abort, null);
            }

            LoadingCanvas.Instance.FadeToBlack(0.5f, () =>
            {
                SceneManagement.LoadSceneAsync("Hangar");
            });

        }

        /// <summary>
        /// Clears Instance only when it points at this object, so destroying a duplicate from
        /// cleanupDuplicateInstances leaves the kept one registered.
        /// </summary>
        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
