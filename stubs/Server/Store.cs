// Stand-in for the game's HTTP server (not rebuilt): players, accounts, posted results and the
// tables built from them, all kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Json;
using System.Linq;

/// <summary>One player: profile, stored results, follows and fan challenge standing.</summary>
class Player
{
	public int id;
	public string name, online, country, avatar;
	public HashSet<int> follows = new HashSet<int>();
	/// <summary>Best world domination result per level: {index, stars, goalsFor, goalsAgainst}.</summary>
	public SortedDictionary<int, int[]> worldDom = new SortedDictionary<int, int[]>();
	public int timeAttackLast, timeAttackBest;
	public SortedDictionary<string, float> achievements = new SortedDictionary<string, float>();
	public int fanTeam;
	/// <summary>Fan rank 10 (lowest) to 1; rankBase is the point total the rank started at.</summary>
	public int fanPoints, rank = 10, bestRank = 10, rankBase, relegationLosses;
	/// <summary>Last fan challenge played (not forfeited), shown to others as an opponent.</summary>
	public int lastScore;
	public string lastGoals;
}

class Store
{
	public const long Week = 7 * 86400;
	public readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
	/// <summary>"service:id" (device, garteno email, facebook, gamecenter, google) to player id.</summary>
	readonly Dictionary<string, int> accounts = new Dictionary<string, int>();
	readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
	readonly List<(long time, int player, int points)> timeAttack = new List<(long, int, int)>();
	readonly List<(long time, int player, string country, int goals)> worldDom = new List<(long, int, string, int)>();

	public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>Start of the week (Monday 00:00 UTC), back weeks before this one.</summary>
	public static long WeekStart(int back)
	{
		long day = Now / 86400;
		return (day - (day + 3) % 7 - 7 * back) * 86400;
	}

	/// <summary>A JSON string, or JSON null for null.</summary>
	public static JsonValue S(string s) { return s == null ? null : (JsonValue)s; }

	public Player Get(int id)
	{
		Player p;
		if (!players.TryGetValue(id, out p)) throw new ApiError(404, "noPlayer");
		return p;
	}

#region accounts

	public JsonValue Auth(JsonValue body)
	{
		int sent = body.ContainsKey("playerId") ? (int)body["playerId"] : 0;
		string method = body["method"], key, name;
		switch (method) {
		case "device":
			return Profile(Link("device:" + (string)body["deviceId"], 0, null, null));
		case "garteno":
			string email = ((string)body["login"]).Trim().ToLowerInvariant(), password;
			if (!passwords.TryGetValue(email, out password) || password != (string)body["password"]) return Error("wrongLogin");
			key = "garteno:" + email;
			name = null;
			break;
		case "facebook":
			key = "facebook:" + (string)body["facebookId"];
			name = ((string)body["firstName"] + " " + (string)body["lastName"]).Trim();
			if (name == "") name = ((string)body["email"] ?? "").Split('@')[0];
			break;
		case "gamecenter":
			key = "gamecenter:" + (string)body["gameCenterId"];
			name = body["displayName"];
			break;
		case "google":
			key = "google:" + (string)body["googleId"];
			name = body["displayName"];
			break;
		default:
			throw new ApiError(400, "badMethod");
		}
		int owner;
		if (accounts.TryGetValue(key, out owner) && sent != 0 && sent != owner) {
			return new JsonObject { { "conflict", Profile(players[owner]) } };
		}
		return Profile(Link(key, sent, name, method));
	}

	public JsonValue Register(JsonValue body)
	{
		string email = ((string)body["email"]).Trim().ToLowerInvariant(), password = body["password"];
		int at = email.IndexOf('@');
		if (at < 1 || email.LastIndexOf('@') != at || email.IndexOf('.', at) < at + 2 || email.EndsWith(".") || email.Contains(" ")) {
			return Error("invalidEmail");
		}
		if (passwords.ContainsKey(email)) return Error("emailTaken");
		if (password == null || password.Length < 6) return Error("invalidPassword");
		passwords[email] = password;
		int sent = body.ContainsKey("playerId") ? (int)body["playerId"] : 0;
		return Profile(Link("garteno:" + email, sent, email.Substring(0, at), "garteno"));
	}

	public JsonValue ResetPassword(JsonValue body)
	{
		Console.WriteLine("password reset asked for " + (string)body["login"]);
		return new JsonObject();
	}

	/// <summary>
	/// The owner of an account; a new account joins the player sent (or a new player). The first
	/// named account names an anonymous player.
	/// </summary>
	Player Link(string key, int sent, string name, string service)
	{
		int id;
		if (!accounts.TryGetValue(key, out id)) {
			if (!players.ContainsKey(sent)) {
				sent = players.Count + 1;
				players[sent] = new Player { id = sent, name = "Player" + sent };
			}
			accounts[key] = id = sent;
		}
		Player p = players[id];
		if (p.online == null && service != null) {
			p.online = service;
			p.name = string.IsNullOrEmpty(name) ? p.name : name;
		}
		return p;
	}

	static JsonObject Error(string code) { return new JsonObject { { "error", code } }; }

#endregion

#region profile and results

	public JsonObject Profile(Player p)
	{
		JsonArray worldDomLevels = new JsonArray();
		foreach (var level in p.worldDom) {
			worldDomLevels.Add(new JsonObject { { "level", level.Key }, { "stars", level.Value[1] }, { "goalsFor", level.Value[2] }, { "goalsAgainst", level.Value[3] } });
		}
		return new JsonObject {
			{ "playerId", p.id }, { "displayName", p.name }, { "onlineProfile", S(p.online) },
			{ "country", S(p.country) }, { "avatar", S(p.avatar) }, { "worldDom", worldDomLevels },
			{ "timeAttack", new JsonObject { { "last", p.timeAttackLast }, { "best", p.timeAttackBest } } },
			{ "boots", new JsonArray() }, { "fanTeam", FanLeague.TeamJson(p.fanTeam) }, { "achievements", Achievements(p) }
		};
	}

	public JsonValue UpdateProfile(Player p, JsonValue body)
	{
		p.country = body["country"];
		if ((string)body["avatar"] != null) p.avatar = body["avatar"];
		return Profile(p);
	}

	/// <summary>Keeps every posted goal tally for the rankings and the best result per level.</summary>
	public JsonValue WorldDomResult(Player p, int index, JsonValue body)
	{
		int level = body["level"], stars = body["stars"], goalsFor = body["goalsFor"], goalsAgainst = body["goalsAgainst"];
		string country = body.ContainsKey("country") && (string)body["country"] != null ? (string)body["country"] : p.country;
		worldDom.Add((Now, p.id, country, goalsFor));
		int[] best;
		if (!p.worldDom.TryGetValue(level, out best) || stars > best[1] || (stars == best[1] && goalsFor - goalsAgainst > best[2] - best[3])) {
			p.worldDom[level] = new[] { index, stars, goalsFor, goalsAgainst };
		}
		return new JsonObject();
	}

	/// <summary>Followed players' best results on the level at this index.</summary>
	public JsonValue FollowedWorldDom(Player p, int index)
	{
		JsonArray rows = new JsonArray();
		foreach (int id in p.follows) {
			Player f = players[id];
			foreach (int[] r in f.worldDom.Values.Where(r => r[0] == index)) {
				rows.Add(new JsonObject { { "displayName", f.name }, { "playerId", f.id }, { "onlineProfile", S(f.online) }, { "country", f.country ?? "" },
					{ "stars", r[1] }, { "goalsFor", r[2] }, { "goalsAgainst", r[3] } });
			}
		}
		return rows;
	}

	public JsonValue TimeAttackResult(Player p, JsonValue body)
	{
		int points = body["points"];
		timeAttack.Add((Now, p.id, points));
		p.timeAttackLast = points;
		p.timeAttackBest = Math.Max(p.timeAttackBest, points);
		return new JsonObject();
	}

	/// <summary>Best time attack score per player in a week, best first, for one kind of table.</summary>
	List<KeyValuePair<Player, int>> Table(Player me, string kind, int back)
	{
		long from = WeekStart(back);
		return timeAttack.Where(r => r.time >= from && r.time < from + Week)
			.GroupBy(r => r.player, (id, rs) => new KeyValuePair<Player, int>(players[id], rs.Max(r => r.points)))
			.Where(e => kind == "global" || (kind == "regional" ? e.Key.country != null && e.Key.country == me.country : e.Key == me || me.follows.Contains(e.Key.id)))
			.OrderByDescending(e => e.Value).ThenBy(e => e.Key.id).ToList();
	}

	public JsonValue TimeAttackTable(Player me, string kind, int back)
	{
		List<KeyValuePair<Player, int>> table = Table(me, kind, back);
		JsonArray rows = new JsonArray();
		for (int i = 0; i < table.Count; i++) {
			Player p = table[i].Key;
			rows.Add(new JsonObject { { "playerId", p.id }, { "displayName", p.name }, { "onlineProfile", S(p.online) }, { "region", p.country ?? "" },
				{ "avatar", p.avatar ?? "" }, { "fanTeam", FanLeague.TeamJson(p.fanTeam) }, { "position", i + 1 }, { "score", table[i].Value } });
		}
		return new JsonObject { { "total", table.Count }, { "table", rows } };
	}

	public JsonValue TimeAttackRank(Player me)
	{
		JsonObject rank = new JsonObject { { "region", me.country ?? "" }, { "score", 0 } };
		foreach (var kind in new[] { ("following", "following2"), ("region", "regional"), ("global", "global") }) {
			List<KeyValuePair<Player, int>> table = Table(me, kind.Item2, 0);
			int at = table.FindIndex(e => e.Key == me);
			rank[kind.Item1 + "Rank"] = at + 1;
			rank[kind.Item1 + "Total"] = table.Count;
			if (at >= 0) rank["score"] = table[at].Value;
		}
		return rank;
	}

	/// <summary>Goals for per country in [from, to), most first.</summary>
	List<string> CountryGoals(long from, long to, Dictionary<string, int> goals)
	{
		foreach (var r in worldDom.Where(r => r.time >= from && r.time < to && r.country != null)) {
			goals[r.country] = (goals.ContainsKey(r.country) ? goals[r.country] : 0) + r.goals;
		}
		return goals.Keys.OrderByDescending(c => goals[c]).ThenBy(c => c).ToList();
	}

	/// <summary>This week (back 0), last week (1) or all time (-1), with the change against the period before.</summary>
	public JsonValue CountryRanking(Player me, int back)
	{
		long week = WeekStart(Math.Max(back, 0)), from = back < 0 ? 0 : week, to = week + Week;
		Dictionary<string, int> goals = new Dictionary<string, int>();
		List<string> now = CountryGoals(from, to, goals);
		List<string> before = CountryGoals(back < 0 ? 0 : week - Week, week, new Dictionary<string, int>());
		JsonArray status = new JsonArray();
		for (int i = 0; i < now.Count; i++) {
			int old = before.IndexOf(now[i]);
			status.Add(new JsonObject { { "country", now[i] }, { "goals", goals[now[i]] }, { "position", i + 1 }, { "change", old < 0 ? 0 : old - i } });
		}
		JsonObject ranking = new JsonObject { { "endTime", to }, { "status", status } };
		if (me.country != null) {
			int mine = worldDom.Where(r => r.player == me.id && r.time >= from && r.time < to).Sum(r => r.goals);
			ranking["yourGoals"] = new JsonObject { { "country", me.country }, { "goals", mine } };
		}
		return ranking;
	}

	public JsonValue StoreAchievement(Player p, JsonValue body)
	{
		p.achievements[(string)body["achievement"]] = (float)body["progress"];
		return new JsonObject();
	}

	public JsonArray Achievements(Player p)
	{
		JsonArray list = new JsonArray();
		foreach (var a in p.achievements) {
			list.Add(new JsonObject { { "achievement", a.Key }, { "progress", a.Value.ToString("R", CultureInfo.InvariantCulture) } });
		}
		return list;
	}

#endregion

#region friends

	JsonObject FriendRow(Player me, Player p)
	{
		return new JsonObject { { "displayName", p.name }, { "playerId", p.id.ToString() }, { "onlineProfile", S(p.online) },
			{ "country", p.country ?? "" }, { "following", me.follows.Contains(p.id) } };
	}

	public JsonValue Search(Player me, string q)
	{
		return new JsonArray(players.Values.Where(p => p != me && p.name.StartsWith(q, StringComparison.OrdinalIgnoreCase))
			.OrderBy(p => p.name).Take(50).Select(p => (JsonValue)FriendRow(me, p)));
	}

	public JsonValue Following(Player me)
	{
		return new JsonArray(me.follows.Select(id => (JsonValue)FriendRow(me, players[id])));
	}

	/// <summary>Follows each player named: by player id (garteno) or by a linked service id.</summary>
	public JsonValue Follow(Player me, JsonValue body)
	{
		string service = body["service"];
		JsonArray rows = new JsonArray();
		foreach (JsonValue v in (JsonArray)body["serviceIds"]) {
			string serviceId = v;
			int id;
			bool found = service == "garteno" ? int.TryParse(serviceId, out id) && players.ContainsKey(id) : accounts.TryGetValue(service + ":" + serviceId, out id);
			found &= id != me.id;
			if (found) me.follows.Add(id);
			rows.Add(new JsonObject { { "serviceId", service == "garteno" && found ? (JsonValue)id : (JsonValue)serviceId }, { "displayName", found ? players[id].name : "" },
				{ "country", found ? players[id].country ?? "" : "" }, { "following", found } });
		}
		return rows;
	}

#endregion
}
