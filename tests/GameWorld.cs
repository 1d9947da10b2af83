// Test helper: runs the game in-process in the engine stand-in from a fresh start (the host's
// scenes), plays matches and taps, reads Progress.db, and runs the game-server stand-in on a port
// of its own. The game reaches the network through the proxy, as the start does with http_proxy.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

static class GameWorld
{
    /// <summary>The one collection for every test that uses the engine's (static) scene state.</summary>
    public const string Collection = "Game engine";

    static string data;

    /// <summary>Starts the game afresh, as a first install does and offline (or over the Progress.db
    /// an older version left, made by the SQL with the values as @1, @2, ...): the splash copies the databases, then the main menu is up.</summary>
    public static void Open(string oldProgress = null, params object[] values)
    {
        Engine.Reset();
        App.comeFromSplash = true;   // the statics of a new process
        MatchManager.instance.currentMatch = null;
        if (data != null) Directory.Delete(data, true);
        data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        if (oldProgress != null)
        {
            Directory.CreateDirectory(Path.Combine(data, "Data"));
            using (var connection = new SqliteConnection("URI=file:" + Path.Combine(data, "Data", "Progress.db")))
            using (SqliteCommand cmd = connection.CreateCommand())
            {
                connection.Open();
                cmd.CommandText = oldProgress;
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@" + (i + 1), values[i]);
                cmd.ExecuteNonQuery();
            }
        }
        Offline();
        Scenes.Register();
        Engine.LoadScene(Scenes.First);
        for (int i = 0; i < 1000 && UnityEngine.Object.FindObjectOfType<MainMenu>() == null; i++) Engine.Frame();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());
        Run(1);
    }

    /// <summary>Requests go to a port where nothing listens: no answer at all.</summary>
    public static void Offline() { WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1"); }

    public static void Run(float seconds) { Engine.Run(seconds); }

    /// <summary>Plays a match as the pre-match menus set it up, from the Game scene's start until a ball is in play.</summary>
    public static Game Play(Match match)
    {
        UnityEngine.Random.InitState(7);
        SettingsStore.storeSetting(SettingsIds.hasShownHowTo, true);
        MatchManager.instance.currentMatch = match;
        Application.LoadLevel("Game");
        for (int i = 0; i < 500 && UnityEngine.Object.FindObjectOfType<Ball>() == null; i++) Engine.Frame();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Ball>());
        return UnityEngine.Object.FindObjectOfType<Game>();
    }

    /// <summary>A time-attack match, as TimeAttackPreMatchMenu makes it.</summary>
    public static Match TimeAttack()
    {
        return new Match { matchConfig = new MatchConfig { gameMode = "allStar", bootsData = BootsStore.retrieveBootById("boots_01"),
            playerTeam = TeamsStore.retrieveTeamById("Brazil"), opponentTeam = TeamsStore.retrieveTeamById(GameConfig.stickAwayId),
            matchData = new MatchData { gkSpeed = FormationManager.timeAttackGKSpeed, gkSideSpeed = FormationManager.timeAttackGKSideSpeed,
                gkDiveLength = FormationManager.timeAttackGKDiveLength } } };
    }

    /// <summary>Runs game time until done, tapping Continue on whatever overlay asks for it meanwhile.</summary>
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Run(0.5f);
            if (!done()) Tap("continueButton");
        }
        Assert.True(done());
    }

    /// <summary>A tap on the object of that name on the screen; false when none is there.</summary>
    public static bool Tap(string name)
    {
        Vector2? point = ScreenPrint.Find(name);
        if (point == null) return false;
        Input.Tap(point.Value);
        while (Input.Busy) Engine.Frame();
        Engine.Frame();
        return true;
    }

    /// <summary>The first column of a query on Progress.db as the game has it open, with the values as parameters.</summary>
    public static List<object> Query(string sql, params object[] values) { return Query("Progress", sql, values); }

    public static List<object> Query(string database, string sql, object[] values)
    {
        using (SqliteCommand cmd = SqliteUtils.instance.getConnection(database).CreateCommand())
        {
            cmd.CommandText = sql;
            foreach (object v in values) cmd.Parameters.Add(SqliteUtils.newSqlParameter(v));
            var rows = new List<object>();
            using (SqliteDataReader r = cmd.ExecuteReader()) while (r.Read()) rows.Add(r.GetValue(0));
            return rows;
        }
    }
}

/// <summary>The game-server stand-in on 127.0.0.1, reached as the game reaches it: through the proxy.</summary>
sealed class GameServer : IDisposable
{
    readonly Process process;
    readonly List<string> log = new List<string>();
    readonly int port;

    public GameServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Server.exe");
        process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
        process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
        process.BeginOutputReadLine();
        Wait(() => Lines.Any(l => l.StartsWith("listening")));
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    string[] Lines { get { lock (log) return log.ToArray(); } }

    /// <summary>The calls received, oldest first: "METHOD /path STATUS".</summary>
    public string[] Requests(int atLeast = 0)
    {
        Wait(() => Lines.Count(IsRequest) >= atLeast);
        return Lines.Where(IsRequest).ToArray();
    }

    static bool IsRequest(string line) { return line.StartsWith("GET ") || line.StartsWith("POST "); }

    /// <summary>A new player by device id, made outside the game; its player id.</summary>
    public int NewPlayer(string deviceId)
    {
        using (var client = new WebClient { Proxy = new WebProxy("http://127.0.0.1:" + port) })
        {
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            string answer = client.UploadString("http://www.sports-server.example/api/soccer/player/auth", "{\"method\":\"device\",\"deviceId\":\"" + deviceId + "\"}");
            return int.Parse(System.Text.RegularExpressions.Regex.Match(answer, "\"playerId\": *(\\d+)").Groups[1].Value);
        }
    }

    static void Wait(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 10000) System.Threading.Thread.Sleep(20);
    }

    public void Dispose()
    {
        GameWorld.Offline();
        process.Kill();
        process.WaitForExit();
    }
}
