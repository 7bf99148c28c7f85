// Stand-in for AldeTor's game server: one user's state in memory and the messages that report it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>A tech or ability upgrade: level, unlock and the upgrade timer.</summary>
	public class Upgrade
	{
		public int Level = 1;
		public bool Unlocked, InProgress;
		public int CompletedTs;

		public void Complete()
		{
			if (Unlocked) Level++;
			Unlocked = true;
			InProgress = false;
			CompletedTs = 0;
		}

		/// <summary>Cost and wait of the next step (unlock, or level+1), or null when maxed.</summary>
		public (int cost, int wait)? Next(Upgradable _u)
		{
			if (!Unlocked) return (_u.UnlockCost, _u.UnlockWait);
			if (Level + 1 >= _u.Cost.Length) return null;
			return (_u.Cost[Level + 1], _u.Wait[Level + 1]);
		}
	}

	public class CategoryRecord
	{
		public int Score, WinCount, FailCount;
		public bool Completed;
		public List<int> Quests = new List<int>();
		/// <summary>Where the ship was lost in each failed flight (deathContext: distanceOnPath, type, commandGroup, command, commandIdx).</summary>
		public List<JToken> Deaths = new List<JToken>();
	}

	public class User
	{
		public string Id, Password;
		public int Created;
		public int Currency = Catalog.StartCurrency;
		public int Batteries = Catalog.MaxBatteries, UsageTs;
		/// <summary>Techs and abilities by id.</summary>
		public Dictionary<string, Upgrade> Upgrades = new Dictionary<string, Upgrade>();
		public Dictionary<string, int> Inventory = new Dictionary<string, int>();
		public Dictionary<string, Dictionary<int, CategoryRecord>> Missions = new Dictionary<string, Dictionary<int, CategoryRecord>>();
		public string SelectedMission = Catalog.Missions[0], ActiveMission;
		public int SelectedCategory;
		public Dictionary<string, string> Tutorial = new Dictionary<string, string>();
		public bool RatingAnswered;
		public int RatingTs, RatingCount;
		public float CreditDoubler;
		public long KilledEnemies, CollectedCredits, OverallPoints;
		public List<string> Achievements = new List<string>();
		public int NextAd;
		/// <summary>The client's tracking events ({type, data}), oldest first.</summary>
		public List<JObject> ClientEvents = new List<JObject>();

		public User(string _id, string _password, int _now)
		{
			Id = _id;
			Password = _password;
			Created = UsageTs = NextAd = _now;
			foreach (var u in Catalog.Techs.Concat(Catalog.Abilities)) Upgrades[u.Id] = new Upgrade { Unlocked = u.StartUnlocked };
			foreach (var a in Catalog.Abilities) Inventory[a.Id] = a.StartCount;
		}

		/// <summary>Brings timers up to now: finished upgrades complete, batteries reload.</summary>
		public void Settle(int _now)
		{
			foreach (var u in Upgrades.Values)
				if (u.InProgress && u.CompletedTs <= _now) u.Complete();
			if (Batteries < Catalog.MaxBatteries)
			{
				int loaded = Math.Min(Math.Max(0, (_now - UsageTs) / Catalog.BatteryReload), Catalog.MaxBatteries - Batteries);
				Batteries += loaded;
				UsageTs += loaded * Catalog.BatteryReload;
			}
			if (Batteries >= Catalog.MaxBatteries) UsageTs = _now;
		}

		public CategoryRecord Record(string _mission, int _category)
		{
			if (!Missions.TryGetValue(_mission, out var byCategory)) Missions[_mission] = byCategory = new Dictionary<int, CategoryRecord>();
			if (!byCategory.TryGetValue(_category, out var record)) byCategory[_category] = record = new CategoryRecord();
			return record;
		}

		public int TechLevel => Catalog.Techs.Sum(t => Upgrades[t.Id].Unlocked ? Upgrades[t.Id].Level : 0);

		public static JObject Msg(string _type, object _body)
		{
			var o = JObject.FromObject(_body);
			o.AddFirst(new JProperty("type", _type));
			return o;
		}

		static object Long(long _v) => new { low = (int)(_v & 0xffffffff), high = (int)(_v >> 32) };

		public JObject Wallet() => Msg("wallet", new
		{
			currency = Currency,
			batteries = new { count = Batteries, maxCount = Catalog.MaxBatteries, usageTs = UsageTs, reloadTime = Catalog.BatteryReload, cost = Catalog.BatteryCost },
			secondsPerCredit = Catalog.SecondsPerCredit,
		});

		/// <summary>The state of a tech or ability as the client reads it (ShipResponseLevelData).</summary>
		JObject Level(Upgradable _t)
		{
			var u = Upgrades[_t.Id];
			return JObject.FromObject(new
			{
				level = u.Level, unlocked = u.Unlocked, unlockCost = _t.UnlockCost,
				upgradeInProgress = u.InProgress, upgradeCompletedTs = u.CompletedTs, upgradeable = u.Next(_t) != null,
			});
		}

		object ShipData() => new
		{
			id = Catalog.Ship,
			upgrades = new JObject(Catalog.Techs.Select(t => new JProperty(t.Id, Level(t)))),
			selectedConsumable = "",
			abilityUpgrades = Catalog.Abilities.Select(a =>
			{
				var o = Level(a);
				o.AddFirst(new JProperty("abilityId", a.Id));
				return o;
			}),
		};

		public JObject Hangar() => Msg("hangar", new { selectedShip = Catalog.Ship, ships = new[] { ShipData() } });
		public JObject Ship() => Msg("ship", new { ship = ShipData() });
		public JObject InventoryMsg() => Msg("inventory", new { ability = Inventory.Select(kv => new { id = kv.Key, count = kv.Value }) });

		object MissionData(string _id) => new
		{
			missionId = _id,
			categories = Missions[_id].OrderBy(kv => kv.Key).Select(kv => new
			{
				categoryId = kv.Key, score = kv.Value.Score, quests = kv.Value.Quests, completed = kv.Value.Completed,
				winCount = kv.Value.WinCount, failCount = kv.Value.FailCount,
			}),
		};

		public JObject MissionsMsg() => Msg("missions", new
		{
			missions = Missions.Keys.Select(MissionData),
			selected = new { missionId = SelectedMission, categoryId = SelectedCategory },
		});
		public JObject Mission(string _id) => Msg("mission", new { mission = MissionData(_id) });
		public JObject TutorialState() => Msg("tutorialState", new { state = Tutorial.Select(kv => new { key = kv.Key, value = kv.Value }) });
		public JObject Advertisments() => Msg("advertisments", new { hangar = new { nextAd = NextAd, enabled = true }, fuel = new { enabled = true } });
		public JObject UserData() => Msg("userData", new { rating = new { answered = RatingAnswered, timestamp = RatingTs, count = RatingCount } });
		public JObject Modifier() => Msg("modifier", new { permanent = new { creditDoubler = CreditDoubler } });
		public JObject Statistics() => Msg("statistics", new
		{
			longs = new { killedEnemies = Long(KilledEnemies), collectedCredits = Long(CollectedCredits), overallPoints = Long(OverallPoints) },
		});
		public JObject AchievementsMsg() => Msg("achievements", new { unlocked = Achievements });
		public JObject UserInfo() => Msg("userInfo", new { userId = Id, created = Created, techLevel = TechLevel });
	}
}
