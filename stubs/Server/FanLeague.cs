// Stand-in for the game's HTTP server (not rebuilt): the fan challenge. A small league of fan
// teams in two divisions of four; each team has a fixture every day against a team of its
// division, decided at the day's end by the fan points its fans won in challenges that day.
// A division's weekly table counts the fixtures won that week.
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;

/// <summary>A challenge handed to a player and not yet played.</summary>
class Challenge
{
	public int id, fixture, team, opponentTeam, opponentPlayer, score;
	public float level;
	public string name, avatar, goals;
}

class FanLeague
{
	/// <summary>Fan points to climb one rank.</summary>
	const int Step = 6;
	static readonly string[] Divisions = { "Premier Division", "First Division" };
	static readonly string[] Keys = { "name", "shortName", "aliases", "shirtPattern", "shirtColour1", "shirtColour2", "shortsColour", "socksColour",
		"primaryColour", "secondaryColour", "hairColour", "skinColour", "menuSkinColour", "gkShirtColour", "gkShortsColour", "gkSocksColour" };
	/// <summary>Teams by id (1 + index), one value per key above; teams 1-4 and 5-8 are the divisions.</summary>
	static readonly string[][] Data = {
		new[] { "Redport Rovers", "RRV", "Rovers,Redport,Reds", "vstripe", "C8102E", "FFFFFF", "FFFFFF", "C8102E", "C8102E", "FFFFFF", "hair_01", "skin_01", "F1C27D", "1E90FF", "1E90FF", "1E90FF" },
		new[] { "Bluewater City", "BWC", "City,Bluewater,Blues", "plain", "1C4FA0", "1C4FA0", "FFFFFF", "1C4FA0", "1C4FA0", "FFFFFF", "hair_02", "skin_02", "C68642", "FFD700", "000000", "FFD700" },
		new[] { "Greenfield Athletic", "GFA", "Athletic,Greenfield", "hstripe", "1E8B3A", "FFFFFF", "1E8B3A", "FFFFFF", "1E8B3A", "FFFFFF", "hair_03", "skin_03", "8D5524", "FF6600", "FF6600", "FF6600" },
		new[] { "Ironbridge United", "IBU", "United,Ironbridge,Irons", "sleeves", "5A5A5A", "F2C500", "000000", "5A5A5A", "5A5A5A", "F2C500", "hair_01", "skin_02", "C68642", "00A0A0", "00A0A0", "00A0A0" },
		new[] { "Sandbay Town", "SBT", "Town,Sandbay", "plain", "F2C500", "F2C500", "1C1C1C", "F2C500", "F2C500", "1C1C1C", "hair_02", "skin_01", "F1C27D", "6A0DAD", "6A0DAD", "6A0DAD" },
		new[] { "Northgate Wanderers", "NGW", "Wanderers,Northgate", "vstripe", "000000", "FFFFFF", "000000", "000000", "000000", "FFFFFF", "hair_03", "skin_02", "C68642", "C8102E", "C8102E", "C8102E" },
		new[] { "Kingsmere Albion", "KMA", "Albion,Kingsmere", "hstripe", "6A0DAD", "F2C500", "6A0DAD", "6A0DAD", "6A0DAD", "F2C500", "hair_01", "skin_03", "8D5524", "1E8B3A", "1E8B3A", "1E8B3A" },
		new[] { "Eastholm Harriers", "EHH", "Harriers,Eastholm", "sleeves", "FF7F00", "000000", "000000", "FF7F00", "FF7F00", "000000", "hair_02", "skin_03", "8D5524", "FFFFFF", "000000", "FFFFFF" },
	};
	/// <summary>Daily rounds of a division: positions 0v1 and 2v3, then 0v2 and 1v3, then 0v3 and 1v2.</summary>
	static readonly int[,] Rounds = { { 0, 1, 2, 3 }, { 0, 2, 1, 3 }, { 0, 3, 1, 2 } };
	/// <summary>Merchandise in unlock order, three per rank climbed (the poster is always shown).</summary>
	static readonly string[] Merchandise = { "merchScarf", "merchHat", "merchMug", "merchPennant", "merchKeyRing", "merchProgram", "merchTShirt",
		"merchBallOne", "merchCalendar", "merchArmBand", "merchDice", "merchPint", "merchDuck", "merchShirtOne", "merchBallTwo", "merchBobbleHead",
		"merchBoxers", "merchDogBowl", "merchPiggy", "merchShirtTwo", "merchBallThree", "merchGnome", "merchOnesie", "merchThong",
		"merchShirtThree", "merchBallFour", "merchShirtFour" };
	static readonly string[] FanNames = { "Alex Hart", "Sam Reid", "Jo Banks", "Chris Moss", "Robin Shaw", "Kim Lowe", "Pat Wood", "Lee Marsh" };

	readonly Store store;
	readonly long startDay = Store.Now / 86400;
	readonly Random random = new Random();
	/// <summary>Challenge not yet played, by player id.</summary>
	readonly Dictionary<int, Challenge> open = new Dictionary<int, Challenge>();
	/// <summary>"player:fixture" once the player has swapped an opponent in that fixture.</summary>
	readonly HashSet<string> swapped = new HashSet<string>();
	readonly List<(long time, int fixture, int player, int team, int gain, int opponentTeam, int opponentGain)> results =
		new List<(long, int, int, int, int, int, int)>();
	int nextChallenge = 1;

	public FanLeague(Store store) { this.store = store; }

	static long Today { get { return Store.Now / 86400; } }

	public static JsonValue TeamJson(int id)
	{
		if (id < 1 || id > Data.Length) return null;
		JsonObject team = new JsonObject { { "id", id } };
		for (int i = 0; i < Keys.Length; i++) {
			if (Keys[i] != "aliases") team[Keys[i]] = Data[id - 1][i];
		}
		return team;
	}

	static int Team(int id)
	{
		if (id < 1 || id > Data.Length) throw new ApiError(404, "fcNoTeamFound");
		return id;
	}

	static int PlayerTeam(Player p)
	{
		if (p.fanTeam == 0) throw new ApiError(400, "fcNoTeamFound");
		return p.fanTeam;
	}

	/// <summary>The opponent of a team on a day, and the fixture id (day * 10 + its slot).</summary>
	static int Opponent(int team, long day, out int fixture)
	{
		int division = (team - 1) / 4, at = (team - 1) % 4, round = (int)(day % 3);
		for (int k = 0; ; k++) {
			if (Rounds[round, k] == at) {
				fixture = (int)day * 10 + division * 2 + k / 2 + 1;
				return division * 4 + Rounds[round, k ^ 1] + 1;
			}
		}
	}

	int TeamPoints(int fixture, int team)
	{
		return results.Where(r => r.fixture == fixture).Sum(r => (r.team == team ? r.gain : 0) + (r.opponentTeam == team ? r.opponentGain : 0));
	}

	/// <summary>"pending" until the day is over, then won, lost or drawn on fan points.</summary>
	string Status(int team, long day)
	{
		int fixture, opponent = Opponent(team, day, out fixture);
		if (day >= Today) return "pending";
		int points = TeamPoints(fixture, team), against = TeamPoints(fixture, opponent);
		return points > against ? "won" : points < against ? "lost" : "drawn";
	}

	/// <summary>The days of a week that have fixtures (none before this server started).</summary>
	IEnumerable<long> Days(int back)
	{
		long first = Store.WeekStart(back) / 86400;
		for (long day = Math.Max(first, startDay); day < first + 7; day++) yield return day;
	}

	int Wins(int team, int back) { return Days(back).Count(d => Status(team, d) == "won"); }

	/// <summary>A division's teams in a week: most fixtures won, then most fan points, first.</summary>
	List<int> Standing(int division, int back)
	{
		return Enumerable.Range(division * 4 + 1, 4).OrderByDescending(t => Wins(t, back))
			.ThenByDescending(t => Days(back).Sum(d => { int f; Opponent(t, d, out f); return TeamPoints(f, t); }))
			.ThenBy(t => t).ToList();
	}

	JsonArray Table(int division, int back)
	{
		List<int> now = Standing(division, back), before = Standing(division, back + 1);
		JsonArray rows = new JsonArray();
		for (int i = 0; i < now.Count; i++) {
			int t = now[i];
			rows.Add(new JsonObject { { "position", i + 1 }, { "previousPosition", before.IndexOf(t) + 1 }, { "name", Data[t - 1][0] },
				{ "shortName", Data[t - 1][1] }, { "wins", Wins(t, back) }, { "id", t } });
		}
		return rows;
	}

	JsonObject Fixture(int team, long day)
	{
		int fixture, opponent = Opponent(team, day, out fixture);
		return new JsonObject { { "fixtureId", fixture }, { "endTime", (day + 1) * 86400 }, { "opponentTeamPoints", TeamPoints(fixture, opponent) },
			{ "playerTeamPoints", TeamPoints(fixture, team) }, { "playerTeam", TeamJson(team) }, { "opponentTeam", TeamJson(opponent) } };
	}

	static float Level(Player p) { return p.rank + Math.Min(p.fanPoints - p.rankBase, Step - 1) / (float)Step + 0.001f; }

	JsonObject PointsBlock(Player p)
	{
		return new JsonObject { { "points", p.fanPoints }, { "level", Level(p) }, { "relegationLosses", p.relegationLosses }, { "pointsForNextLevel", p.rankBase + Step } };
	}

	public JsonValue Teams()
	{
		JsonArray teams = new JsonArray();
		for (int id = 1; id <= Data.Length; id++) teams.Add(new JsonObject { { "id", id }, { "name", Data[id - 1][0] }, { "aliases", Data[id - 1][2] } });
		return teams;
	}

	public JsonValue PickTeam(Player p, JsonValue body)
	{
		int id = body["teamId"];
		if (id < 1 || id > Data.Length) return new JsonObject { { "error", "fcNoTeamFound" } };
		p.fanTeam = id;
		return TeamJson(id);
	}

	public JsonValue Status(Player p)
	{
		int team = PlayerTeam(p), division = (team - 1) / 4;
		return new JsonObject {
			{ "merchandise", new JsonArray(Merchandise.Take((10 - p.bestRank) * 3).Select(m => (JsonValue)m)) },
			{ "player", new JsonObject { { "level", Level(p) }, { "relegationLosses", p.relegationLosses }, { "avatar", p.avatar ?? "" }, { "fanTeam", TeamJson(team) } } },
			{ "league", new JsonObject { { "name", Divisions[division] }, { "table", Table(division, 0) } } },
			{ "fixture", Fixture(team, Today) }
		};
	}

	/// <summary>The open challenge in today's fixture, a new one, or (once per fixture) a swapped one.</summary>
	public JsonValue Challenge(Player p, bool swap)
	{
		int team = PlayerTeam(p), fixture, opponent = Opponent(team, Today, out fixture);
		string key = p.id + ":" + fixture;
		Challenge c;
		open.TryGetValue(p.id, out c);
		bool fresh = c == null || c.fixture != fixture || c.team != team;
		if (fresh || (swap && !swapped.Contains(key))) {
			if (!fresh) swapped.Add(key);
			open[p.id] = c = NewChallenge(p, team, fixture, opponent, fresh ? null : c);
		}
		return new JsonObject {
			{ "challengeId", c.id }, { "scenarioId", 11 - p.rank }, { "fixture", Fixture(team, Today) },
			{ "opponent", new JsonObject { { "name", c.name }, { "level", c.level }, { "avatar", c.avatar }, { "score", c.score }, { "goals", c.goals } } },
			{ "canSwapOpponent", !swapped.Contains(key) }
		};
	}

	/// <summary>Another fan of the opponent team with a match played, else a generated fan near the player's rank.</summary>
	Challenge NewChallenge(Player p, int team, int fixture, int opponent, Challenge previous)
	{
		Challenge c = new Challenge { id = nextChallenge++, fixture = fixture, team = team, opponentTeam = opponent };
		List<Player> fans = store.players.Values.Where(f => f != p && f.fanTeam == opponent && f.lastGoals != null &&
			(previous == null || f.id != previous.opponentPlayer)).ToList();
		if (fans.Count > 0) {
			Player f = fans[random.Next(fans.Count)];
			c.opponentPlayer = f.id;
			c.name = f.name;
			c.level = Level(f);
			c.avatar = f.avatar ?? "";
			c.score = f.lastScore;
			c.goals = f.lastGoals;
			return c;
		}
		do c.name = FanNames[random.Next(FanNames.Length)]; while (previous != null && c.name == previous.name);
		int rank = Math.Max(1, Math.Min(10, p.rank + random.Next(-1, 2))), avatar = random.Next(1, 25);
		c.level = rank + random.Next(Step) / (float)Step + 0.001f;
		c.avatar = (avatar > 12 ? "m" : "f") + avatar;
		c.score = random.Next(0, 3 + (10 - rank) / 3);
		// goal times in match seconds (two halves of 45)
		c.goals = string.Join(",", Enumerable.Range(1, 89).OrderBy(m => random.Next()).Take(c.score).OrderBy(m => m));
		return c;
	}

	/// <summary>Decides the challenge on the posted score and moves fan points, rank and the fixture's team points.</summary>
	public JsonValue Result(Player p, JsonValue body)
	{
		Challenge c;
		if (!open.TryGetValue(p.id, out c) || c.id != (int)body["challengeId"]) throw new ApiError(400, "fcNoChallenge");
		bool forfeit = body["score"].ToString() == "\"forfeit\"";
		int score = forfeit ? -1 : (int)body["score"];
		string goals = forfeit ? null : string.Join(",", ((string)body["goals"]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(g => int.Parse(g)));
		open.Remove(p.id);
		string result = score < c.score ? "lose" : score > c.score ? "win" : "draw";
		int gain = result == "win" ? 3 : result == "draw" ? 1 : 0, opponentGain = result == "lose" ? 3 : result == "draw" ? 1 : 0;
		JsonObject before = PointsBlock(p);
		results.Add((Store.Now, c.fixture, p.id, c.team, gain, c.opponentTeam, opponentGain));
		p.fanPoints += gain;
		if (gain == 3) p.relegationLosses = 0;
		while (p.rank > 1 && p.fanPoints >= p.rankBase + Step) {
			p.rank--;
			p.rankBase += Step;
		}
		if (gain == 0 && p.rank < 10 && ++p.relegationLosses == 3) {
			p.rank++;
			p.rankBase = p.fanPoints;
			p.relegationLosses = 0;
		}
		p.bestRank = Math.Min(p.bestRank, p.rank);
		if (!forfeit) {
			p.lastScore = score;
			p.lastGoals = goals;
		}
		return new JsonObject {
			{ "result", result }, { "playerTeamPoints", TeamPoints(c.fixture, c.team) - gain }, { "playerTeamGain", gain },
			{ "opponentTeamPoints", TeamPoints(c.fixture, c.opponentTeam) - opponentGain }, { "opponentTeamGain", opponentGain },
			{ "pointsBefore", before }, { "pointsAfter", PointsBlock(p) }
		};
	}

	public JsonValue Points(Player p)
	{
		JsonObject points = PointsBlock(p);
		long today = Today;
		points["pointsAllTime"] = p.fanPoints;
		points["pointsToday"] = results.Where(r => r.player == p.id && r.time / 86400 == today).Sum(r => r.gain);
		points["pointsYesterday"] = results.Where(r => r.player == p.id && r.time / 86400 == today - 1).Sum(r => r.gain);
		return points;
	}

	public JsonValue League(int teamId, int back)
	{
		int division = (Team(teamId) - 1) / 4;
		return new JsonObject { { "name", Divisions[division] }, { "canBeRelegated", false }, { "table", Table(division, back) } };
	}

	/// <summary>Weeks each team finished top of the top division, since this server started.</summary>
	public JsonValue Champions()
	{
		int[] titles = new int[Data.Length + 1];
		for (int back = 1; Store.WeekStart(back) / 86400 + 7 > startDay; back++) titles[Standing(0, back)[0]]++;
		JsonArray rows = new JsonArray();
		foreach (int t in Enumerable.Range(1, Data.Length).OrderByDescending(t => titles[t]).ThenBy(t => t)) {
			rows.Add(new JsonObject { { "position", rows.Count + 1 }, { "name", Data[t - 1][0] }, { "champions", titles[t] }, { "id", t } });
		}
		return rows;
	}

	public JsonValue Fixtures(int teamId, int back)
	{
		Team(teamId);
		JsonArray rows = new JsonArray();
		foreach (long day in Days(back)) {
			int fixture, opponent = Opponent(teamId, day, out fixture);
			rows.Add(new JsonObject { { "status", Status(teamId, day) }, { "opponentTeam", Data[opponent - 1][0] }, { "endTime", (day + 1) * 86400 }, { "fixtureId", fixture } });
		}
		return rows;
	}
}
