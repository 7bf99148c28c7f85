// Stand-in for AldeTor's game server: HttpListener on 127.0.0.1, routes the commands the client sends to the user state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Server
	{
		public int ServerVersion = 1, MinClientVersion = 1;
		const string UpdateUrl = "market://details?id=com.example.spacegame";

		class Fail : Exception
		{
			public int Code;
			public Fail(int _code) { Code = _code; }
		}

		class Request
		{
			public User User;
			public string[] Args;
			public JObject Body;
			public int Now;
			public int Int(string _key) => Body[_key]?.Value<int>() ?? 0;
			public string Str(string _key) => Body[_key]?.Value<string>() ?? "";
			public bool Bool(string _key) => Body[_key]?.Value<bool>() ?? false;
		}

		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, User> users = new Dictionary<string, User>();
		readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
		readonly Dictionary<string, string> transactions = new Dictionary<string, string>();
		readonly List<(string method, string[] pattern, bool session, Func<Request, List<JObject>> handler)> routes;

		public Server(int _port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
			routes = new List<(string, string[], bool, Func<Request, List<JObject>>)>();
			void Add(string _method, string _pattern, bool _session, Func<Request, List<JObject>> _handler) =>
				routes.Add((_method, _pattern.Split('/'), _session, _handler));

			Add("GET", "version", false, r => Reply(User.Msg("serverVersion", new { version = ServerVersion })));
			Add("POST", "register", false, Register);
			Add("POST", "user/*/login", false, Login);
			Add("GET", "user/*/info", false, r =>
			{
				var user = KnownUser(r.Args[0]);
				user.Settle(r.Now);
				return Reply(user.UserInfo());
			});
			Add("GET", "balancing", true, r => Reply(ShipBalancing(), MissionBalancing(), GenericBalancing()));
			Add("GET", "user/*", true, r => Reply(r.User.AchievementsMsg(), r.User.Wallet(), r.User.Hangar(), r.User.InventoryMsg(), r.User.MissionsMsg(),
				r.User.TutorialState(), r.User.Advertisments(), r.User.UserData(), r.User.Modifier(), r.User.Statistics()));
			Add("POST", "user/*/hangar/*/tech/*/upgrade", true, r => Step(r, Catalog.Techs, false));
			Add("POST", "user/*/hangar/*/tech/*/fastForward", true, r => Step(r, Catalog.Techs, true));
			Add("POST", "user/*/hangar/*/ability/*/upgrade", true, r => Step(r, Catalog.Abilities, false));
			Add("POST", "user/*/hangar/*/ability/*/fastForward", true, r => Step(r, Catalog.Abilities, true));
			Add("POST", "user/*/hangar/*/ability/*/buy", true, BuyAbility);
			Add("POST", "user/*/hangar/*/ability/*/use", true, UseAbility);
			Add("POST", "user/*/wallet/battery/buy", true, BuyFuel);
			Add("POST", "user/*/wallet/cheat", true, Cheat);
			Add("POST", "advertisment/fuel", true, FuelAd);
			Add("POST", "advertisment/hangar", true, HangarAd);
			Add("POST", "user/*/mission/select", true, SelectMission);
			Add("POST", "user/*/mission/*/start", true, StartMission);
			Add("POST", "user/*/mission/*/complete", true, CompleteMission);
			Add("POST", "user/*/mission/*/abort", true, AbortMission);
			Add("POST", "user/*/tutorial/state/*/set", true, r => { r.User.Tutorial[r.Args[1]] = r.Str("value"); return Reply(r.User.TutorialState()); });
			Add("POST", "user/*/markRating", true, MarkRating);
			Add("POST", "tracking/clientEvent", true, r => { r.User.ClientEvents.Add(r.Body); return Reply(); });
			Add("POST", "user/*/achievements/*/unlock", true, UnlockAchievement);
			Add("POST", "telemetry/fps", true, r => Reply());
			Add("POST", "shop/googleplay/validate", true, Validate);
		}

		public void Start()
		{
			listener.Start();
			Task.Run(Loop);
		}

		public void Stop() => listener.Close();

		/// <summary>The state of a registered user.</summary>
		public User GetUser(string _id) => users[_id];

		async Task Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e)
				{
					Console.WriteLine("error: " + e);
					ctx.Response.Abort();
				}
			}
		}

		void Handle(HttpListenerContext _ctx)
		{
			var req = _ctx.Request;
			string path = req.Url.AbsolutePath;
			string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
			int status = 200;
			var reply = Dispatch(req.HttpMethod, path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(), req.QueryString["sid"], body, ref status);
			byte[] bytes = Encoding.UTF8.GetBytes(new JArray(reply).ToString(Formatting.None));
			_ctx.Response.StatusCode = status;
			_ctx.Response.ContentType = "application/json";
			_ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			_ctx.Response.Close();
			Console.WriteLine(req.HttpMethod + " " + path + " -> " + status + " [" + string.Join(",", reply.Select(m => m["type"] + (m["code"] != null ? " " + m["code"] : ""))) + "]");
		}

		List<JObject> Dispatch(string _method, string[] _path, string _sid, string _body, ref int _status)
		{
			var route = routes.FirstOrDefault(r => r.method == _method && r.pattern.Length == _path.Length
				&& r.pattern.Zip(_path, (p, s) => p == "*" || p == s).All(ok => ok));
			if (route.handler == null)
			{
				_status = 404;
				return Reply(Error(4));
			}
			int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			try
			{
				var r = new Request { Args = route.pattern.Zip(_path, (p, s) => p == "*" ? s : null).Where(s => s != null).ToArray(), Now = now };
				r.Body = _body.TrimStart().StartsWith("{") ? JObject.Parse(_body) : new JObject();
				if (route.session)
				{
					if (_sid == null || !sessions.TryGetValue(_sid, out var userId) || (_path[0] == "user" && _path[1] != userId))
						return Reply(Error(1, true));
					r.User = users[userId];
					r.User.Settle(now);
				}
				var reply = route.handler(r);
				if (reply.Count > 0 && route.session) reply.Insert(0, ServerTime(now));
				return reply;
			}
			catch (Fail f)
			{
				var e = Error(f.Code);
				if (f.Code == 7) e["extra"] = UpdateUrl;
				return Reply(e);
			}
			catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				return Reply(Error(4));
			}
		}

		static JObject ServerTime(int _now) => User.Msg("serverTime", new { time = _now });
		static List<JObject> Reply(params JObject[] _messages) => _messages.ToList();
		static JObject Error(int _code, bool _recoverable = false) => User.Msg("error", new { code = _code, recoverable = _recoverable });

		User KnownUser(string _id) => users.TryGetValue(_id, out var u) ? u : throw new Fail(2);

		static string NewToken() => Guid.NewGuid().ToString("N");

		List<JObject> Register(Request _r)
		{
			var user = new User(NewToken().Substring(0, 16), NewToken(), _r.Now);
			users[user.Id] = user;
			return Reply(User.Msg("register", new { userId = user.Id, password = user.Password }));
		}

		List<JObject> Login(Request _r)
		{
			if (_r.Int("version") < MinClientVersion) throw new Fail(7);
			var user = KnownUser(_r.Args[0]);
			if (user.Password != _r.Str("password")) throw new Fail(2);
			string sid = NewToken();
			sessions[sid] = user.Id;
			return Reply(User.Msg("session", new { sessionId = sid }), ServerTime(_r.Now));
		}

		static JObject ShipBalancing()
		{
			var ship = JObject.FromObject(new
			{
				id = Catalog.Ship,
				abilityUpgrades = Catalog.Abilities.Select(a => new { abilityId = a.Id, itemCost = a.ItemCost, unlockCost = a.UnlockCost, unlockWait = a.UnlockWait, cost = a.Cost, wait = a.Wait }),
			});
			foreach (var t in Catalog.Techs)
			{
				ship[t.Id + "Cost"] = JArray.FromObject(t.Cost);
				ship[t.Id + "Wait"] = JArray.FromObject(t.Wait);
			}
			return User.Msg("shipBalancing", new { ships = new[] { ship } });
		}

		static JObject MissionBalancing() => User.Msg("missionBalancing", new
		{
			missions = Catalog.Missions.Select(id => new
			{
				id,
				rewards = Enumerable.Range(0, Catalog.Categories).Select(c => new
				{
					category = c, levelCurrency = Catalog.LevelCurrency[c], bossCurrency = Catalog.BossCurrency[c], questPoints = Catalog.QuestPoints[c],
					questRewards = Enumerable.Range(0, Catalog.Quests).Select(q => Catalog.QuestReward(c, q))
						.Select((w, q) => new { questId = q, rewardId = w.Type, amount = w.Amount, objectId = w.ObjectId }),
				}),
			}),
		});

		static JObject GenericBalancing() => User.Msg("genericBalancing", new
		{
			rating = new { missionId = Catalog.RatingMission, waitTime = Catalog.RatingWait, maxRetries = Catalog.RatingRetries },
		});

		static T Known<T>(T _value) => _value ?? throw new Fail(4);

		static void Pay(User _user, int _cost)
		{
			if (_user.Currency < _cost) throw new Fail(3);
			_user.Currency -= _cost;
		}

		/// <summary>The tech or ability of _kind that the path names (user/ID/hangar/SHIP/KIND/ID/...) on the user's ship.</summary>
		static Upgradable Known(Request _r, Upgradable[] _kind)
		{
			if (_r.Args[1] != Catalog.Ship) throw new Fail(4);
			return Known(_kind.FirstOrDefault(x => x.Id == _r.Args[2]));
		}

		/// <summary>Upgrades (or unlocks) a tech or ability one step, or fast-forwards the running step; answers wallet + ship.</summary>
		static List<JObject> Step(Request _r, Upgradable[] _kind, bool _fastForward)
		{
			var t = Known(_r, _kind);
			var u = _r.User.Upgrades[t.Id];
			var next = u.Next(t);
			if (_fastForward)
			{
				if (u.InProgress)
				{
					Pay(_r.User, (int)Math.Ceiling((u.CompletedTs - _r.Now) / Catalog.SecondsPerCredit));
					u.Complete();
				}
			}
			else
			{
				if (u.InProgress || next == null) throw new Fail(5);
				Pay(_r.User, next.Value.cost);
				if (next.Value.wait > 0)
				{
					u.InProgress = true;
					u.CompletedTs = _r.Now + next.Value.wait;
				}
				else u.Complete();
			}
			return Reply(_r.User.Wallet(), _r.User.Ship());
		}

		static List<JObject> BuyAbility(Request _r)
		{
			var a = Known(_r, Catalog.Abilities);
			if (!_r.User.Upgrades[a.Id].Unlocked) throw new Fail(5);
			Pay(_r.User, a.ItemCost);
			_r.User.Inventory[a.Id]++;
			return Reply(_r.User.Wallet(), _r.User.InventoryMsg());
		}

		static List<JObject> UseAbility(Request _r)
		{
			var a = Known(_r, Catalog.Abilities);
			// the tutorial uses items the client granted itself, so an empty stock is not an error
			if (_r.User.Inventory[a.Id] > 0) _r.User.Inventory[a.Id]--;
			return Reply();
		}

		static void AddBatteries(Request _r, int _count)
		{
			_r.User.Batteries = Math.Min(Catalog.MaxBatteries, _r.User.Batteries + _count);
			_r.User.Settle(_r.Now);
		}

		static List<JObject> BuyFuel(Request _r)
		{
			if (_r.User.Batteries >= Catalog.MaxBatteries) throw new Fail(5);
			Pay(_r.User, Catalog.BatteryCost);
			AddBatteries(_r, Catalog.MaxBatteries);
			return Reply(_r.User.Wallet());
		}

		static List<JObject> Cheat(Request _r)
		{
			if (_r.Int("amount") <= 0) throw new Fail(4);
			_r.User.Currency += _r.Int("amount");
			return Reply(_r.User.Wallet());
		}

		static List<JObject> FuelAd(Request _r)
		{
			if (_r.Bool("viewed")) AddBatteries(_r, Catalog.FuelAdBatteries);
			return Reply(_r.User.Wallet());
		}

		static List<JObject> HangarAd(Request _r)
		{
			var user = _r.User;
			if (!_r.Bool("viewed") || _r.Now < user.NextAd) return Reply(user.Wallet(), user.Advertisments());
			user.Currency += Catalog.AdReward;
			user.NextAd = _r.Now + Catalog.AdCooldown;
			return Reply(User.Msg("reward", new { amount = Catalog.AdReward }), user.Wallet(), user.Advertisments());
		}

		static string KnownMission(string _id) => Known(Catalog.Missions.FirstOrDefault(m => m == _id));

		static int KnownCategory(int _category) => _category >= 0 && _category < Catalog.Categories ? _category : throw new Fail(4);

		static List<JObject> SelectMission(Request _r)
		{
			string id = KnownMission(_r.Str("missionId"));
			_r.User.SelectedCategory = KnownCategory(_r.Int("categoryId"));
			_r.User.SelectedMission = id;
			return Reply();
		}

		static List<JObject> StartMission(Request _r)
		{
			var user = _r.User;
			string id = KnownMission(_r.Args[1]);
			if (user.Batteries <= 0) throw new Fail(5);
			if (user.Batteries >= Catalog.MaxBatteries) user.UsageTs = _r.Now;
			user.Batteries--;
			user.ActiveMission = id;
			return Reply(user.Wallet());
		}

		static List<JObject> CompleteMission(Request _r)
		{
			var user = _r.User;
			string id = KnownMission(_r.Args[1]);
			int category = KnownCategory(_r.Int("category"));
			var quests = (_r.Body["quests"] as JArray ?? new JArray()).Select(q => q.Value<int>()).Distinct().ToList();
			bool won = _r.Bool("won");
			int score = Math.Max(0, _r.Int("score")), killed = Math.Max(0, _r.Int("killedEnemies"));
			int stars = Math.Clamp(_r.Int("collectedCurrency"), 0, Catalog.LevelCurrency[category] + Catalog.BossCurrency[category]);
			if (quests.Any(q => q < 0 || q >= Catalog.Quests)) throw new Fail(4);
			if (user.ActiveMission != id) throw new Fail(5);
			user.ActiveMission = null;

			var record = user.Record(id, category);
			user.Currency += user.CreditDoubler > 0 ? 2 * stars : stars;
			foreach (int q in quests.Where(q => !record.Quests.Contains(q)))
			{
				record.Quests.Add(q);
				var reward = Catalog.QuestReward(category, q);
				if (reward.Type == Catalog.CurrencyReward) user.Currency += reward.Amount;
				if (reward.Type == Catalog.AbilityReward) user.Inventory[reward.ObjectId] += reward.Amount;
			}
			record.Score = Math.Max(record.Score, score);
			record.Completed |= won;
			if (won) record.WinCount++;
			else
			{
				record.FailCount++;
				record.Deaths.Add(_r.Body["deathContext"]);
			}
			user.KilledEnemies += killed;
			user.CollectedCredits += stars;
			user.OverallPoints += score;
			return Reply(user.Mission(id), user.Wallet(), user.InventoryMsg(), user.Statistics());
		}

		static List<JObject> AbortMission(Request _r)
		{
			string id = KnownMission(_r.Args[1]);
			int category = KnownCategory(_r.Int("category"));
			if (_r.User.ActiveMission != id) return Reply();
			_r.User.ActiveMission = null;
			_r.User.Record(id, category).FailCount++;
			return Reply(_r.User.Mission(id));
		}

		static List<JObject> MarkRating(Request _r)
		{
			_r.User.RatingAnswered = _r.Bool("answered");
			_r.User.RatingCount++;
			_r.User.RatingTs = _r.Now;
			return Reply(_r.User.UserData());
		}

		static List<JObject> UnlockAchievement(Request _r)
		{
			string id = Known(Catalog.Achievements.FirstOrDefault(a => a == _r.Args[1]));
			if (!_r.User.Achievements.Contains(id)) _r.User.Achievements.Add(id);
			return Reply(_r.User.AchievementsMsg());
		}

		/// <summary>
		/// Validates a Google Play receipt as Unity IAP gives it: {"Store":"GooglePlay","TransactionID":id,"Payload":p} with p = {"json":j,"signature":s}
		/// (strings holding JSON) and j = {"orderId":id,"productId":product,...}. Answers shopReply "success" (granting the product once per
		/// transaction) for a receipt signed as the store stand-in signs (base64 SHA-256 of j) of a known product not another user's, else "invalid".
		/// </summary>
		List<JObject> Validate(Request _r)
		{
			var user = _r.User;
			string transaction = "";
			Product product = null;
			try
			{
				var receipt = JObject.Parse(_r.Str("receipt"));
				transaction = receipt.Value<string>("TransactionID") ?? "";
				var payload = JObject.Parse(receipt.Value<string>("Payload"));
				var json = JObject.Parse(payload.Value<string>("json"));
				string signature = Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(payload.Value<string>("json"))));
				if (receipt.Value<string>("Store") == "GooglePlay" && payload.Value<string>("signature") == signature && json.Value<string>("orderId") == transaction)
					product = Catalog.Products.FirstOrDefault(p => p.Id == json.Value<string>("productId"));
			}
			catch (Exception) { }
			bool ok = product != null && transaction != "" && (!transactions.TryGetValue(transaction, out var owner) || owner == user.Id);
			var reply = Reply(User.Msg("shopReply", new { state = ok ? "success" : "invalid", transactionId = transaction }));
			if (!ok) return reply;
			if (!transactions.ContainsKey(transaction))
			{
				transactions[transaction] = user.Id;
				user.Currency += product.Currency;
				if (product.Doubler) user.CreditDoubler = 1;
			}
			reply.Add(user.Wallet());
			reply.Add(user.Modifier());
			return reply;
		}
	}
}
