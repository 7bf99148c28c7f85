// The config assets (ScriptableObjects) the game loads from Resources, with the ids and costs of stubs/GameServer/Catalog.cs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using aldetor;
using aldetor.balancing;

namespace Example
{
	/// <summary>
	/// Builds every config asset the game loads, once per process, and hands the same instances to
	/// the engine again on each Register; the public fields let the scene builders reach the assets
	/// they attach prefabs to.
	/// </summary>
	public static class Configs
	{
		/// <summary>
		/// Tables indexed by level 0 to 5. Cost and Wait copy every index, including 0, so levels 0
		/// and 1 cost nothing and levels 0 to 2 have no wait. BaseCost.Length also bounds the
		/// shield, energy and magnet loop in Create, and WeaponCost.Length bounds WeaponBase, so
		/// lengthening these arrays adds levels to those balancings too.
		/// </summary>
		static readonly int[] BaseCost = { 0, 0, 100, 200, 400, 800 }, WeaponCost = { 0, 0, 150, 300, 600, 1200 }, TechWait = { 0, 0, 0, 60, 300, 900 };
		/// <summary>
		/// Ability tables for levels 0 to 3. AbilityCost.Length bounds the loop that fills the
		/// heal, bomb and time shift values, so both arrays must keep the same length.
		/// </summary>
		static readonly int[] AbilityCost = { 0, 0, 200, 400 }, AbilityWait = { 0, 0, 60, 300 };

		/// <summary>The tutorial mission (StartupScreen.TutorialLevel).</summary>
		public static MissionConfig Tutorial;
		/// <summary>The player's ship; its prefabs (MenuShip, the weapons) are set by the scene builders.</summary>
		public static ShipConfig Ship;
		/// <summary>The weapon of each WeaponType (Focus, Area, Secondary), one level each.</summary>
		public static PlayerWeaponConfig[] Weapons;
		/// <summary>The energy abilities (drones, missile salvo, shield); their Ability and Button prefabs are set by the scene builders.</summary>
		public static AbilityConfig[] EnergyAbilities;
		/// <summary>The missions of the chain, in order.</summary>
		public static readonly List<MissionConfig> Missions = new List<MissionConfig>();
		/// <summary>The quest reward icons of the level end screen for credits and points; their Icon prefabs are set by the scene builders.</summary>
		public static RewardConfig[] Rewards;
		/// <summary>The hangar's guided step; its screen, story overlays and highlight prefab are set by the scene builders.</summary>
		public static TutorialConfig HangarTutorial;
		/// <summary>The shop's products; their ShopUI and PurchasedOverlay prefabs are set by the scene builders.</summary>
		public static readonly List<ShopEntryConfig> ShopEntries = new List<ShopEntryConfig>();

		/// <summary>
		/// Also marks whether Create has run: Register builds the assets only while this is null.
		/// </summary>
		static ClientInfoConfig client;
		/// <summary>
		/// Each asset made by Make or Keep, paired with its Resources path, in creation order.
		/// Register passes every entry to Engine.AddResource on each call.
		/// </summary>
		static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

		/// <summary>
		/// Creates the ScriptableObject, names it and records it under _path, which defaults to
		/// "Config".
		/// </summary>
		static T Make<T>(string _name, string _path = "Config") where T : ScriptableObject => Keep(ScriptableObject.CreateInstance<T>(), _name, _path);

		/// <summary>
		/// Takes any Unity Object rather than only ScriptableObjects, so assets such as the
		/// AudioMixer can be registered the same way. Returns the same instance so callers can keep
		/// configuring it.
		/// </summary>
		static T Keep<T>(T _asset, string _name, string _path) where T : Object
		{
			_asset.name = _name;
			assets.Add(new KeyValuePair<string, Object>(_path, _asset));
			return _asset;
		}

		/// <summary>Registers the config assets with the Resources stand-in. They are made once per process, as Unity loads an asset once
		/// (the game's singletons keep them); only the build type and the server change.</summary>
		public static void Register(int _port, bool _live)
		{
			// Because Create runs only once, Missions and ShopEntries, which Create appends to, do
			// not grow when Register is called again.
			if (client == null) Create();
			client.ClientBuildType = _live ? ClientInfoConfig.BuildType.Live : ClientInfoConfig.BuildType.Debug;
			client.serverList = new ServerInfoList { servers = new List<ServerInfo> { new ServerInfo {
				Name = "Local", Type = _live ? ServerInfoType.Live : ServerInfoType.Editor, URL = "http://127.0.0.1:" + _port } } };
			// Host.Setup calls Engine.Reset just before this, so each setup adds the whole asset
			// list to a freshly reset engine.
			foreach (var a in assets) Engine.AddResource(a.Key, a.Value);
		}

		static void Create()
		{
			client = Make<ClientInfoConfig>("ClientInfo");
			client.version = 1;
			client.serverVersion = 1;
			client.cheatsAllowed = true;

			// Arguments after the name are the item cost and the unlock cost: Heal 50 and 0, Bomb
			// 75 and 300, Time Shift 100 and 600. Ability sets both descriptions to the name, and
			// the next lines replace them.
			var heal = Ability("93bd241e-3c71-4ed4-9aa4-fe1319a08fe3", ConsumableAbilityType.Heal, "Heal", 50, 0);
			var bomb = Ability("ability_bomb", ConsumableAbilityType.Bomb, "Bomb", 75, 300);
			var shift = Ability("ability_timeshift", ConsumableAbilityType.TimeShift, "Time Shift", 100, 600);
			(heal.Description, heal.UpgradeDescription) = ("Repairs the ship.", "Each level heals more.");
			(bomb.Description, bomb.UpgradeDescription) = ("Blasts the enemies around the ship.", "Each level hits harder and further.");
			(shift.Description, shift.UpgradeDescription) = ("Slows time down for the enemies.", "Each level slows them longer.");

			// The ship is stored in the public Ship field and also kept as a local for the wiring
			// below; its id "falcon" is the ShipId the main menu's Falcon button uses.
			var ship = Ship = Make<ShipConfig>("Falcon");
			ship.Name = "Falcon";
			ship.id = "falcon";
			ship.Abilities = new[] { heal, bomb, shift };
			ship.CritChance = 0.05f;
			ship.Speed = 10f;
			ship.Damping = 5f;
			// Bonuses unlock at tech levels 8 (shield, value 10) and 12 (crit chance, value 5).
			ship.TechLevels = new[] {
				new ShipConfig.TechLevelConfig { TechLevel = 8, BonusTypeType = ShipConfig.TechLevelBonusType.Shield, Value = 10 },
				new ShipConfig.TechLevelConfig { TechLevel = 12, BonusTypeType = ShipConfig.TechLevelBonusType.CritChance, Value = 5 } };
			// Index w is cast to WeaponType, so each asset name is the enum value's name followed
			// by "Weapon", and the array order is the enum order.
			Weapons = new PlayerWeaponConfig[3];
			for (int w = 0; w < Weapons.Length; w++)
			{
				Weapons[w] = Make<PlayerWeaponConfig>(((WeaponType)w).ToString() + "Weapon");
				Weapons[w].Name = Weapons[w].name;
				Weapons[w].WeaponType = (WeaponType)w;
				Weapons[w].LowFreq = Weapons[w].MediumFreq = Weapons[w].HighFreq = 1;
			}
			// Each weapon slot gets a single level-1 entry that points at the matching asset in
			// Weapons.
			ship.FocusWeapon = new[] { new ShipConfig.PlayerWeaponLevelConfig { Level = 1, Weapon = Weapons[0] } };
			ship.AreaWeapon = new[] { new ShipConfig.PlayerWeaponLevelConfig { Level = 1, Weapon = Weapons[1] } };
			ship.SecondaryWeapon = new[] { new ShipConfig.PlayerWeaponLevelConfig { Level = 1, Weapon = Weapons[2] } };
			ship.Balancing = new PlayerBalancingProvider();
			var shield = new ShieldBalancing();
			var energy = new EnergyGeneratorBalancing();
			var magnet = new MagnetBalancing();
			var healing = new HealAbilityBalancing();
			var bombing = new BombAbilityBalancing();
			var shifting = new TimeShiftAbilityBalancing();
			// Fills ability levels 0 to 3. Heal gives 40, 60, 80, 100; bomb distance runs from 20
			// to 35 and damage gives 50, 75, 100, 125; time shift lasts 5 to 8 and keeps a factor
			// of 0.5 at every level.
			for (int i = 0; i < AbilityCost.Length; i++)
			{
				healing.Heal.Set(i, 40 + 20 * i);
				bombing.Distance.Set(i, 20 + 5 * i);
				bombing.Damage.Set(i, 50 + 25 * i);
				shifting.Duration.Set(i, 5 + i);
				shifting.TimeFactor.Set(i, 0.5f);
			}
			// Starts at 1, so level 0 is never set for these systems. From level 1 to level 5:
			// shield 100 to 200 with regeneration 1 to 3, energy 100 to 180 with regeneration 5 to
			// 9, and magnet 2 to 4.
			for (int i = 1; i < BaseCost.Length; i++)
			{
				shield.maxShield.Set(i, 100 + 25 * (i - 1));
				shield.regeneration.Set(i, 1 + 0.5f * (i - 1));
				energy.maxEnergy.Set(i, 100 + 20 * (i - 1));
				energy.regeneration.Set(i, 5 + (i - 1));
				magnet.magnet.Set(i, 2 + 0.5f * (i - 1));
			}
			// One list holds every balancing. Shield, energy and magnet use BaseCost; the three
			// weapons use WeaponCost; all six use TechWait; the abilities use AbilityCost and
			// AbilityWait. For example, shield level 4 costs 400 and waits 300.
			ship.Balancing.data.AddRange(new Balancing[] { shield, energy, magnet, healing, bombing, shifting,
				WeaponBase(WeaponType.Focus), WeaponBase(WeaponType.Area), WeaponBase(WeaponType.Secondary),
				Cost(new ShieldCostBalancing(), BaseCost), Cost(new EnergyCostBalancing(), BaseCost), Cost(new MagnetCostBalancing(), BaseCost),
				Cost(new FocusWeaponCostBalancing(), WeaponCost), Cost(new AreaWeaponCostBalancing(), WeaponCost), Cost(new SecondaryWeaponCostBalancing(), WeaponCost),
				Wait(new ShieldWaitBalancing(), TechWait), Wait(new EnergyWaitBalancing(), TechWait), Wait(new MagnetWaitBalancing(), TechWait),
				Wait(new FocusWeaponWaitBalancing(), TechWait), Wait(new AreaWeaponWaitBalancing(), TechWait), Wait(new SecondaryWeaponWaitBalancing(), TechWait),
				Cost(new HealAbilityCostBalancing(), AbilityCost), Cost(new BombAbilityCostBalancing(), AbilityCost), Cost(new TimeShiftAbilityCostBalancing(), AbilityCost),
				Wait(new HealAbilityWaitBalancing(), AbilityWait), Wait(new BombAbilityWaitBalancing(), AbilityWait), Wait(new TimeShiftAbilityWaitBalancing(), AbilityWait) });

			// levels, texts and types are parallel arrays read at the same index, so they must
			// keep the same order and length. The loop runs over types.Length.
			string[] levels = { "Shield", "Energy", "Magnet", "Focus Weapon", "Area Weapon", "Secondary Weapon" };
			string[] texts = { "The shield takes the hits before the hull. Each level adds 25 shield and faster regeneration.",
				"Energy powers the <b>weapons and <i>abilities</i></b>. Each level adds 20 energy and faster recharge.",
				"The magnet pulls in credits and pick-ups. Each level widens its reach.",
				"The main gun, firing ahead. Each level adds 20% damage.",
				"A wide spread of lighter shots. Each level adds 20% damage.",
				"Heavy, slow shots. Each level adds 20% damage." };
			ShipLevelType[] types = { ShipLevelType.Shield, ShipLevelType.Energy, ShipLevelType.Magnet, ShipLevelType.FocusWeapon, ShipLevelType.AreaWeapon, ShipLevelType.SecondaryWeapon };
			for (int i = 0; i < types.Length; i++)
			{
				// The ship level configs are kept in no field; they are reached only through the
				// registered assets.
				var l = Make<ShipLevelConfig>(levels[i]);
				l.Type = types[i];
				l.Name = levels[i];
				l.Description = texts[i];
			}

			// The tutorial has no next mission, and Mission sets enabledOnServer to false for the
			// id "tutorial".
			Tutorial = Mission("tutorial", "Tutorial", null, heal, bomb);
			Tutorial.TutorialMission = true;
			// Built from last to first because each mission needs its successor as NextMission,
			// which gives the chain m1, then m2, then m3. m3 ends the chain with null.
			var m3 = Mission("mission3", "Mission3", null, heal, bomb);
			var m2 = Mission("mission2", "Mission2", m3, heal, bomb);
			var m1 = Mission("mission1", "Mission1", m2, heal, bomb);
			m1.FirstMission = true;
			m2.NeededQuests = 1;
			m3.NeededQuests = 2;
			// Kept in chain order. TriggerLevel reads Missions[0].SceneId ("Mission1") as the next
			// level after the last sector.
			Missions.AddRange(new[] { m1, m2, m3 });

			string[] quests = { "Destroy 60% of the enemies", "Destroy all enemies", "Destroy all beacons", "Take no damage" };
			// The quest index is cast to MissionQuestType, so the four names follow the enum's
			// first four values in order.
			for (int q = 0; q < quests.Length; q++)
			{
				var c = Make<MissionQuestConfig>("Quest" + q);
				c.Type = (MissionQuestType)q;
				c.Name = quests[q];
			}

			// The credits reward keeps the default rewardType; only the second entry is set to
			// Points.
			Rewards = new[] { Make<RewardConfig>("CreditsReward"), Make<RewardConfig>("PointsReward") };
			Rewards[1].rewardType = RewardType.Points;

			// Energy costs: drones 30, missiles 20, shield 40.
			EnergyAbilities = new[] { EnergyAbility("drones", 30, "Two drones fire at your enemies."),
				EnergyAbility("missiles", 20, "A salvo of four homing missiles."), EnergyAbility("shield", 40, "A shield takes the hits for a while.") };
			foreach (var type in new[] { AbilityType.Drone, AbilityType.Missile, AbilityType.Shield })
			{
				// Asset names are the enum name plus "s", giving Drones, Missiles and Shields.
				var t = Make<AbilityTypeConfig>(type + "s");
				t.Name = t.name;
				t.Type = type;
			}

			var rating = Make<RatingConfig>("Rating");
			rating.Mission = m1;
			rating.waitTime = 86400;
			rating.maxRetries = 3;

			// a pilot who has flown three missions without upgrading is shown the upgrades
			var tutorial = HangarTutorial = Make<TutorialConfig>("HangarTutorial");
			tutorial.tutorialConditions.conditions.Add(new TechLevelCondition { Ship = ship, comparator = GameConditionNumericComparator.equals, Value = 4 });
			tutorial.tutorialConditions.conditions.Add(new PlayedMissionsCondition { comparator = GameConditionNumericComparator.greaterOrEqual, Value = 3 });
			// Every button is blocked except "hangar_level", which is also the highlighted one;
			// highlighting begins at step index 3.
			tutorial.blockButtons = tutorial.highlightButton = true;
			tutorial.enabledButtons.Add("hangar_level");
			tutorial.highlightButtonId = "hangar_level";
			tutorial.startHighlightAtIdx = 3;

			// Two consumable credit packs and one non-consumable product. Each id also serves as
			// the Google and Apple store id.
			Shop("credits_small", true);
			Shop("credits_large", true);
			Shop("credit_doubler", false);

			Achievement("first_victory", new MissionCompletedCondition { Mission = m1, Category = MissionCategory.EASY, comparator = GameConditionBooleanComparator.isTrue });
			Achievement("enemy_hunter", new KilledEnemiesCondition { comparator = GameConditionNumericComparator.greaterOrEqual, Value = 1000 });

			// Each leaderboard's asset name and Google id are the enum value's name.
			LeaderboardConfig.LeaderboardType[] boards = { LeaderboardConfig.LeaderboardType.OverallPoints, LeaderboardConfig.LeaderboardType.KilledEnemies, LeaderboardConfig.LeaderboardType.CollectedCredits };
			foreach (var b in boards)
			{
				var l = Make<LeaderboardConfig>(b.ToString());
				l.Type = b;
				l.GoogleLeaderboardId = b.ToString();
			}

			// Quality settings live under their own Resources path. Only "Default" is marked as
			// the default and set to high quality; the second asset is named "Custom" but its Name
			// is "custom".
			var quality = Make<QualitySettingConfig>("Default", "Config/QualitySettings/Android");
			quality.Name = "Default";
			quality.DefaultSetting = true;
			quality.ExplosionQuality = ExplosionQuality.High;
			quality.CollectableQuality = CollectableQuality.High;
			quality.WeaponHitQuality = WeaponHitQuality.High;
			Make<QualitySettingConfig>("Custom", "Config/QualitySettings/Android").Name = "custom";

			// The mixer goes under the lowercase path "config", unlike the other assets.
			Keep(new AudioMixer(), "Mixer", "config");
		}

		/// <summary>
		/// Both descriptions start as the name; Create replaces them for all three abilities.
		/// </summary>
		static ConsumableAbilityConfig Ability(string _id, ConsumableAbilityType _type, string _name, int _item, int _unlock)
		{
			var a = Make<ConsumableAbilityConfig>(_name);
			a.id = _id;
			a.Type = _type;
			a.Name = _name;
			a.Description = a.UpgradeDescription = _name;
			a.ItemCost = _item;
			a.UnlockCost = _unlock;
			return a;
		}

		/// <summary>
		/// The asset name and the id are both _id.
		/// </summary>
		static AbilityConfig EnergyAbility(string _id, int _cost, string _description)
		{
			var a = Make<AbilityConfig>(_id);
			a.id = _id;
			a.Description = _description;
			a.EnergyCost = _cost;
			return a;
		}

		/// <summary>
		/// The asset name and the id are _id, while Name and SceneId are _scene. m.rewards is not
		/// created here, so it must already have four slots.
		/// </summary>
		static MissionConfig Mission(string _id, string _scene, MissionConfig _next, ConsumableAbilityConfig _heal, ConsumableAbilityConfig _bomb)
		{
			var m = Make<MissionConfig>(_id);
			m.id = _id;
			m.Name = m.SceneId = _scene;
			m.BackgroundMusic = new AudioClip { name = "MissionMusic" };
			m.enabledOnServer = !_id.Equals("tutorial");
			m.NextMission = _next;
			m.CurrencyReward = new[] { 100, 150, 200, 300 };
			m.CurrencyBossRewards = new[] { 50, 75, 100, 150 };
			m.pointRewards = new[] { 100, 200, 300, 400 };
			// One reward list per index 0 to 3. Ability amounts are 1 for the first two indexes
			// and 2 for the others. For c = 2: 75 credits, 2 heals, 150 credits, 2 bombs.
			for (int c = 0; c < 4; c++)
			{
				int n = c < 2 ? 1 : 2;
				m.rewards[c] = new MissionQuestRewardList { rewards = new[] {
					new RewardEntry { Type = RewardType.Currency, Amount = 25 * (c + 1) },
					new RewardEntry { Type = RewardType.Ability, Amount = n, Ability = _heal },
					new RewardEntry { Type = RewardType.Currency, Amount = 50 * (c + 1) },
					new RewardEntry { Type = RewardType.Ability, Amount = n, Ability = _bomb } } };
			}
			return m;
		}

		/// <summary>
		/// Products are added to ShopEntries in call order.
		/// </summary>
		static void Shop(string _id, bool _consumable)
		{
			var s = Make<ShopEntryConfig>(_id);
			s.ShopId = s.GoogleShopId = s.AppleShopId = _id;
			s.EnabledInGame = true;
			s.IsConsumable = _consumable;
			ShopEntries.Add(s);
		}

		/// <summary>
		/// One condition list holding the single given condition; the id is used both as Id and as
		/// GooglePlayId.
		/// </summary>
		static void Achievement(string _id, IGameCondition _condition)
		{
			var a = Make<AchievementConfig>(_id);
			a.Id = a.GooglePlayId = _id;
			a.conditions = new GameConditionList();
			a.conditions.conditions.Add(_condition);
		}

		/// <summary>Damage factor 1.0 at level 1, +20% a level.</summary>
		static Balancing WeaponBase(WeaponType _type)
		{
			var b = new WeaponBaseBalancing { weaponType = _type };
			// Level 0 is not set; level 5 gets 1 + 0.2 × 4 = 1.8.
			for (int i = 1; i < WeaponCost.Length; i++) b.damageFactor.Set(i, 1 + 0.2f * (i - 1));
			return b;
		}

		static Balancing Cost(CostBalancing _b, int[] _values)
		{
			// Copies every index, including 0. It returns the same object so it can be used inline
			// in the AddRange list.
			for (int i = 0; i < _values.Length; i++) _b.costs.Set(i, _values[i]);
			return _b;
		}

		static Balancing Wait(WaitBalancing _b, int[] _values)
		{
			// Same pattern as Cost, writing into waitTime.
			for (int i = 0; i < _values.Length; i++) _b.waitTime.Set(i, _values[i]);
			return _b;
		}
	}
}
