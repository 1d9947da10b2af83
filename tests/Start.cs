using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using RegexMatch = System.Text.RegularExpressions.Match;
using Mono.Data.Sqlite;

/// <summary>
/// Runs the start (host/) as a player does: typed commands on standard input, the screen print on
/// standard output. Online, the game-server stand-in runs on this machine and the game reaches it
/// through http_proxy. Each Run is one start of the app on the same stored data.
/// </summary>
public sealed class Start : IDisposable
{
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "penalty-" + Guid.NewGuid().ToString("N"));
    readonly Process server;
    readonly int port;
    readonly StringBuilder errors = new StringBuilder(), requests = new StringBuilder();

    /// <summary>The requests the server stand-in answered, a line each (method, path, status).</summary>
    public string Requests { get { lock (requests) return requests.ToString(); } }

    /// <summary>What the game wrote to standard error (its exceptions among it) in all runs.</summary>
    public string Errors { get { lock (errors) return errors.ToString(); } }

    /// <summary>Another device, with its own data, on the same server.</summary>
    public Start(Start sameServer)
    {
        Directory.CreateDirectory(Data);
        port = sameServer.port;
    }

    public Start(bool online)
    {
        Directory.CreateDirectory(Data);
        if (!online) return;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        server = Launch("Server.exe", port.ToString());
        var ready = new System.Threading.ManualResetEvent(false);
        server.OutputDataReceived += (s, e) => { lock (requests) requests.AppendLine(e.Data); ready.Set(); };
        server.BeginOutputReadLine();
        ready.WaitOne(20000);
    }

    /// <summary>The commands, one a line, then quit; gives what the start printed.</summary>
    public string Run(string commands)
    {
        using (Process host = Launch("Host.exe", ""))
        {
            host.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            host.WaitForExit();
            return output;
        }
    }

    /// <summary>A start played one command at a time, for play that reads the screen; offline even when a server runs.</summary>
    public Session Open(bool offline = false) { return new Session(Launch("Host.exe", "", offline)); }

    public sealed class Session : IDisposable
    {
        readonly Process host;

        internal Session(Process host) { this.host = host; }

        /// <summary>Plays commands ("a; b") and gives what they printed; the help an unknown command prints marks the end.</summary>
        public string Do(string commands)
        {
            var output = new StringBuilder();
            foreach (string command in commands.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries))
            {
                host.StandardInput.WriteLine(command + "\n?");
                string line;
                while ((line = host.StandardOutput.ReadLine()) != null && !line.StartsWith("commands:"))
                    if (line != "> ?") output.AppendLine(line);
            }
            return output.ToString();
        }

        /// <summary>Lets the match run until the screen shows the text, past the how-to, shooting at every
        /// ball (at either half of the goal in turn) or not; gives every screen seen.</summary>
        public string PlayUntil(string text, bool shoot = true)
        {
            var seen = new StringBuilder();
            int aim = 420;
            for (int i = 0; i < 400; i++)
            {
                string screen = Do("screen");
                seen.Append(screen);
                if (screen.Contains(text)) break;
                if (screen.Contains("Swipe up through")) Do("tap continueButton");
                else if (shoot && screen.Contains("Ball(Clone)]") && Shoot(aim)) aim = 640 - aim;
                else Do("wait 0.5");
            }
            return seen.ToString();
        }

        /// <summary>Waits for a ball to cross in front and swipes up through where it will be, towards a point
        /// of the goal's width (screen x), reaching on past the ball (further is harder); false when no ball came.</summary>
        public bool Shoot(int aimX, int reach = 220)
        {
            RegexMatch last = null;
            for (int i = 0; i < 300; i++)
            {
                RegexMatch ball = Regex.Match(Do("screen"), @"\[(?:Golden)?Ball\(Clone\)\]\s+\((-?\d+), (-?\d+)\)");
                if (ball.Success && last != null && last.Success && X(ball) > 150 && X(ball) < 500 && Y(ball) < 450)
                {
                    float x = X(ball) + (X(ball) - X(last)) * 1.5f, y = Y(ball), dx = aimX - x, dy = 610 - y;
                    float n = (float)Math.Sqrt(dx * dx + dy * dy);
                    dx /= n; dy /= n;
                    Do(string.Format("swipe {0:0} {1:0} {2:0} {3:0}", x - dx * 60, y - dy * 60, x + dx * reach, y + dy * reach));
                    return true;
                }
                last = ball;
                Do("wait 0.04");
            }
            return false;
        }

        static float X(RegexMatch m) { return float.Parse(m.Groups[1].Value); }
        static float Y(RegexMatch m) { return float.Parse(m.Groups[2].Value); }

        public void Dispose()
        {
            host.StandardInput.WriteLine("quit");
            host.StandardInput.Close();
            host.WaitForExit();
            host.Dispose();
        }
    }

    /// <summary>Calls the server stand-in's API as another player's device would: a GET, or a POST of the JSON.</summary>
    public string Api(string path, string json = null)
    {
        using (var web = new WebClient { Proxy = null, BaseAddress = "http://127.0.0.1:" + port + "/api/soccer/" })
            return json == null ? web.DownloadString(path) : web.UploadString(path, json);
    }

    /// <summary>The first value of a query on Progress.db, with the values as parameters.</summary>
    public object Query(string sql, params object[] values) { return Query("Progress.db", sql, values); }

    /// <summary>The same on one of the game's databases (Progress.db, or the copied CoreData.db).</summary>
    public object Query(string database, string sql, object[] values)
    {
        using (var connection = new SqliteConnection("URI=file:" + Path.Combine(Data, "Data", database)))
        {
            connection.Open();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (object v in values) command.Parameters.Add(new SqliteParameter { Value = v });
                return command.ExecuteScalar();
            }
        }
    }

    Process Launch(string exe, string arguments, bool offline = false)
    {
        var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + arguments)
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        info.EnvironmentVariables["PERSISTENT_DATA_PATH"] = Data;
        info.EnvironmentVariables["UNITY_LOG"] = "0";
        // Offline, requests go to a closed port on this machine: refused at once, whatever the network.
        info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + (port != 0 && !offline ? port : 9);
        Process process = Process.Start(info);
        process.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
        process.BeginErrorReadLine();
        return process;
    }

    public void Dispose()
    {
        if (server != null) { server.Kill(); server.Dispose(); }
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
