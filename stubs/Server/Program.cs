// Stand-in for the game's HTTP server (not rebuilt). Listens on 127.0.0.1 and answers the game's
// /api/soccer calls from state kept in memory. The game names a fixed domain and reaches this
// server through http_proxy, so request targets may be absolute ("GET http://host/path").
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>An answer other than 200: its status and error code.</summary>
class ApiError : Exception
{
	public int status;
	public ApiError(int status, string code) : base(code) { this.status = status; }
}

static class Program
{
	static readonly Store store = new Store();
	static readonly FanLeague league = new FanLeague(store);

	/// <summary>Runs until killed; Ctrl+C ends it at once (nothing is kept on disk).</summary>
	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
		while (true) {
			TcpClient client = listener.AcceptTcpClient();
			ThreadPool.QueueUserWorkItem(_ => Serve(client));
		}
	}

	/// <summary>Reads one HTTP/1.1 request (Content-Length body), answers it and closes.</summary>
	static void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream()) {
			try {
				string[] lines = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
				string[] requestLine = lines[0].Split(' ');
				int length = 0;
				foreach (string line in lines) {
					int colon = line.IndexOf(':');
					string name = colon > 0 ? line.Substring(0, colon).Trim().ToLowerInvariant() : "";
					string value = colon > 0 ? line.Substring(colon + 1).Trim() : "";
					if (name == "content-length") length = int.Parse(value);
					if (name == "expect" && value.ToLowerInvariant() == "100-continue") Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
				}
				byte[] body = new byte[length];
				for (int read = 0; read < length; ) {
					int n = stream.Read(body, read, length - read);
					if (n == 0) throw new IOException("body cut short");
					read += n;
				}
				string target = requestLine[1];
				Uri uri = new Uri(target.StartsWith("/") ? "http://127.0.0.1" + target : target);
				int status;
				string answer = Answer(requestLine[0], uri.AbsolutePath, uri.Query, Encoding.UTF8.GetString(body), out status);
				Console.WriteLine(requestLine[0] + " " + uri.AbsolutePath + " " + status);
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				Write(stream, "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 404 ? "Not Found" : status == 400 ? "Bad Request" : "Error") +
					"\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n");
				stream.Write(bytes, 0, bytes.Length);
			} catch (Exception e) {
				Console.WriteLine("bad request: " + e.Message);
			}
		}
	}

	static string ReadHead(Stream stream)
	{
		MemoryStream head = new MemoryStream();
		int b;
		while ((b = stream.ReadByte()) >= 0) {
			head.WriteByte((byte)b);
			byte[] h = head.GetBuffer();
			long n = head.Length;
			if (n >= 4 && h[n - 4] == '\r' && h[n - 3] == '\n' && h[n - 2] == '\r' && h[n - 1] == '\n') break;
		}
		return Encoding.ASCII.GetString(head.ToArray()).TrimEnd('\r', '\n');
	}

	static void Write(Stream stream, string text)
	{
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}

	/// <summary>Routes one call; the JSON answer, or {"error": code} with its status.</summary>
	static string Answer(string method, string path, string query, string body, out int status)
	{
		status = 200;
		try {
			if (!path.StartsWith("/api/soccer/")) throw new ApiError(404, "notFound");
			// numeric segments become '#' in the route and are collected in ids
			List<int> ids = new List<int>();
			string[] parts = path.Substring(12).TrimEnd('/').Split('/');
			for (int i = 0; i < parts.Length; i++) {
				int id;
				if (int.TryParse(parts[i], out id)) { ids.Add(id); parts[i] = "#"; }
			}
			string route = method + " " + string.Join("/", parts);
			JsonValue json = method == "POST" ? JsonValue.Parse(body) : null;
			lock (store) {
				JsonValue answer = Route(route, ids, query, json);
				if (answer == null) throw new ApiError(404, "notFound");
				return answer.ToString();
			}
		} catch (ApiError e) {
			status = e.status;
			return new JsonObject { { "error", e.Message } }.ToString();
		} catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException ||
			e is KeyNotFoundException || e is NullReferenceException || e is OverflowException || e is InvalidOperationException) {
			status = 400;
			return new JsonObject { { "error", "badRequest" } }.ToString();
		} catch (Exception e) {
			Console.WriteLine(e);
			status = 500;
			return new JsonObject { { "error", "serverError" } }.ToString();
		}
	}

	static JsonValue Route(string route, List<int> ids, string query, JsonValue body)
	{
		switch (route) {
		case "POST player/auth": return store.Auth(body);
		case "POST player/registration": return store.Register(body);
		case "POST player/passwordreset": return store.ResetPassword(body);
		case "POST validation/purchase": return new JsonObject { { "status", "failed" } };
		case "GET fan/teams": return league.Teams();
		case "GET fan/league/team/#": return league.League(ids[0], 0);
		case "GET fan/league/previous/team/#": return league.League(ids[0], 1);
		case "GET fan/champions": return league.Champions();
		case "GET fan/fixtures/team/#": return league.Fixtures(ids[0], 0);
		case "GET fan/fixtures/previous/team/#": return league.Fixtures(ids[0], 1);
		}
		if (!route.Contains(" player/#/")) return null;
		Player p = store.Get(ids[0]);
		switch (route.Replace("player/#/", "")) {
		case "GET profile": return store.Profile(p);
		case "POST profile": return store.UpdateProfile(p, body);
		case "POST worlddom/#/result": return store.WorldDomResult(p, ids[1], body);
		case "GET worlddom/#/following": return store.FollowedWorldDom(p, ids[1]);
		case "POST timeattack/result": return store.TimeAttackResult(p, body);
		case "GET timeattack/rank": return store.TimeAttackRank(p);
		case "GET timeattack/global": return store.TimeAttackTable(p, "global", 0);
		case "GET timeattack/global/previous": return store.TimeAttackTable(p, "global", 1);
		case "GET timeattack/regional": return store.TimeAttackTable(p, "regional", 0);
		case "GET timeattack/regional/previous": return store.TimeAttackTable(p, "regional", 1);
		case "GET timeattack/following2": return store.TimeAttackTable(p, "following2", 0);
		case "GET timeattack/following2/previous": return store.TimeAttackTable(p, "following2", 1);
		case "GET fanchallenge/current": return store.CountryRanking(p, 0);
		case "GET fanchallenge/lastweek": return store.CountryRanking(p, 1);
		case "GET fanchallenge/alltime": return store.CountryRanking(p, -1);
		case "GET search": return store.Search(p, Query(query, "q"));
		case "GET following": return store.Following(p);
		case "POST follow": return store.Follow(p, body);
		case "POST achievements": return store.StoreAchievement(p, body);
		case "POST fan/team": return league.PickTeam(p, body);
		case "GET fan/status": return league.Status(p);
		case "GET fan/challenge": return league.Challenge(p, false);
		case "GET fan/challenge/swap": return league.Challenge(p, true);
		case "POST fan/challenge": return league.Result(p, body);
		case "GET fan/points": return league.Points(p);
		}
		return null;
	}

	static string Query(string query, string key)
	{
		foreach (string pair in query.TrimStart('?').Split('&')) {
			if (pair.StartsWith(key + "=")) return Uri.UnescapeDataString(pair.Substring(key.Length + 1).Replace('+', ' '));
		}
		return "";
	}
}
