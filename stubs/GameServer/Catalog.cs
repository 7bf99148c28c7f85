// Stand-in for AldeTor's game server: its fixed game data (ids, costs, rewards), the same that example/Configs.cs gives the client.
namespace GameServer
{
	/// <summary>A tech or an ability: unlock cost and wait, then cost and wait per level (indexed by the target level); an ability also sells items.</summary>
	public record Upgradable(string Id, bool StartUnlocked, int UnlockCost, int UnlockWait, int[] Cost, int[] Wait, int ItemCost = 0, int StartCount = 0);
	public record Reward(int Type, int Amount, string ObjectId);
	public record Product(string Id, int Currency, bool Doubler);

	public static class Catalog
	{
		// the numbers of RewardType.Currency and .Ability, and the counts of MissionCategory and MissionQuestType values, as the client sends them
		public const int CurrencyReward = 0, AbilityReward = 1;
		public const int Categories = 4, Quests = 4;

		public const string Ship = "falcon";
		public const string Heal = "93bd241e-3c71-4ed4-9aa4-fe1319a08fe3";

		static readonly int[] BaseCost = { 0, 0, 100, 200, 400, 800 }, WeaponCost = { 0, 0, 150, 300, 600, 1200 };
		static readonly int[] TechWait = { 0, 0, 0, 60, 300, 900 };
		public static readonly Upgradable[] Techs =
		{
			new Upgradable("shield", true, 0, 0, BaseCost, TechWait),
			new Upgradable("energy", true, 0, 0, BaseCost, TechWait),
			new Upgradable("magnet", true, 0, 0, BaseCost, TechWait),
			new Upgradable("focusWeapon", true, 0, 0, WeaponCost, TechWait),
			new Upgradable("areaWeapon", false, 500, 0, WeaponCost, TechWait),
			new Upgradable("secondaryWeapon", false, 1000, 120, WeaponCost, TechWait),
		};

		static readonly int[] AbilityCost = { 0, 0, 200, 400 }, AbilityWait = { 0, 0, 60, 300 };
		public static readonly Upgradable[] Abilities =
		{
			new Upgradable(Heal, true, 0, 0, AbilityCost, AbilityWait, 50, 3),
			new Upgradable("ability_bomb", false, 300, 0, AbilityCost, AbilityWait, 75),
			new Upgradable("ability_timeshift", false, 600, 300, AbilityCost, AbilityWait, 100),
		};

		public static readonly string[] Missions = { "mission1", "mission2", "mission3" };
		public static readonly int[] LevelCurrency = { 100, 150, 200, 300 }, BossCurrency = { 50, 75, 100, 150 }, QuestPoints = { 100, 200, 300, 400 };

		/// <summary>Reward of a quest (0..3) in a category (0..3), the same for every mission.</summary>
		public static Reward QuestReward(int _category, int _quest)
		{
			int amount = _category < 2 ? 1 : 2;
			switch (_quest)
			{
				case 0: return new Reward(CurrencyReward, 25 * (_category + 1), "");
				case 1: return new Reward(AbilityReward, amount, Heal);
				case 2: return new Reward(CurrencyReward, 50 * (_category + 1), "");
				default: return new Reward(AbilityReward, amount, "ability_bomb");
			}
		}

		public static readonly Product[] Products =
		{
			new Product("credits_small", 1000, false),
			new Product("credits_large", 5000, false),
			new Product("credit_doubler", 0, true),
		};

		public static readonly string[] Achievements = { "first_victory", "enemy_hunter" };

		public const int StartCurrency = 500, MaxBatteries = 5, BatteryReload = 1800, BatteryCost = 50;
		public const float SecondsPerCredit = 60f;
		public const int AdReward = 100, AdCooldown = 900, FuelAdBatteries = 1;
		public const string RatingMission = "mission1";
		public const int RatingWait = 86400, RatingRetries = 3;
	}
}
