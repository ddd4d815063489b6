// Test harness: runs the server stand-in on a free loopback port and the phone (the Device program) as a user runs them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelvaLia.Tests
{
    /// <summary>
    /// Locates the repository root and the built stub programs.
    /// </summary>
    static class Paths
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// Walks up from the test's output directory until a folder holds PelvaLia.slnx; if it
        /// reaches the file system root, it throws.
        /// </summary>
        static string FindRoot()
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "PelvaLia.slnx"))) d = d.Parent;
            return d?.FullName ?? throw new InvalidOperationException("repo root not found");
        }
        // tests/PelvaLia.Tests/bin/<Configuration>/net10.0/
        static readonly string Configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
        /// <summary>
        /// Expects the stub projects to be built with the same configuration as the tests and for
        /// net10.0; the path is not checked here.
        /// </summary>
        public static string Built(string project, string assembly) => Path.Combine(Root, "stubs", project, "bin", Configuration, "net10.0", assembly + ".dll");
        /// <summary>
        /// Every call makes a new uniquely named directory under the temp path; nothing here
        /// deletes it.
        /// </summary>
        public static string NewTemp() { var p = Path.Combine(Path.GetTempPath(), "pelvalia-" + Guid.NewGuid().ToString("N")); Directory.CreateDirectory(p); return p; }
    }

    /// <summary>A running program whose output lines are kept.</summary>
    public abstract class Program : IDisposable
    {
        /// <summary>
        /// The started dotnet host process; Dispose kills it with its whole tree.
        /// </summary>
        protected readonly Process Proc;
        /// <summary>
        /// Every stdout line, plus every stderr line prefixed "stderr: ", in arrival order. The
        /// process's reader threads add to it, so every access locks it.
        /// </summary>
        protected readonly List<string> Lines = new List<string>();

        protected Program(string dll, string args, IDictionary<string, string> env = null)
        {
            // Runs the quoted DLL through the dotnet host; stdin is redirected so commands can be
            // written to it.
            var psi = new ProcessStartInfo("dotnet", $"\"{dll}\" {args}")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            // Entries override inherited variables of the same name; a null env adds none.
            foreach (var kv in env ?? new Dictionary<string, string>()) psi.Environment[kv.Key] = kv.Value;
            // UTF-8, so the Chinese screen text compares correctly with the tests' strings.
            psi.StandardOutputEncoding = System.Text.Encoding.UTF8;
            Proc = Process.Start(psi);
            // Asynchronous reading only starts with BeginOutputReadLine, so lines printed before
            // these handlers attach are still caught.
            Proc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (Lines) Lines.Add(e.Data); };
            Proc.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (Lines) Lines.Add("stderr: " + e.Data); };
            Proc.BeginOutputReadLine();
            Proc.BeginErrorReadLine();
        }

        /// <summary>
        /// A snapshot of all lines so far, joined with "\n".
        /// </summary>
        public string Output { get { lock (Lines) return string.Join("\n", Lines); } }

        /// <summary>
        /// Polls every 50 ms for a matching line at or after index from. The list is checked before
        /// HasExited, so a line printed just before exit still counts. Returns false on timeout or
        /// when the process has exited.
        /// </summary>
        protected bool WaitForLine(Func<string, bool> match, int from, int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                lock (Lines) if (Lines.Skip(from).Any(match)) return true;
                if (Proc.HasExited) return false;
                Thread.Sleep(50);
            }
            return false;
        }

        public void Dispose()
        {
            // Kills the process tree and waits up to 5 s; an InvalidOperationException, such as
            // one for a process already gone, is swallowed.
            try { if (!Proc.HasExited) { Proc.Kill(true); Proc.WaitForExit(5000); } } catch (InvalidOperationException) { }
        }
    }

    /// <summary>A server on the shipped data, one per test class that uses it as its fixture.</summary>
    public sealed class ShippedDataServer : IDisposable
    {
        /// <summary>
        /// xUnit creates one per test class that declares it as a fixture and disposes it after the
        /// class's tests.
        /// </summary>
        public ServerProcess Server { get; } = new ServerProcess();
        public void Dispose() => Server.Dispose();
    }

    /// <summary>The backend stand-in: `Server --urls http://127.0.0.1:PORT [--data FILE]`.</summary>
    public sealed class ServerProcess : Program
    {
        public string Url { get; }
        public string DataFile { get; }
        /// <summary>
        /// Picks a free loopback port and passes no data file when none is given.
        /// </summary>
        public ServerProcess(string dataFile = null) : this(FreePort(), dataFile) { }
        ServerProcess(int port, string dataFile)
            : base(Paths.Built("Server", "Server"), $"--urls http://127.0.0.1:{port} --Logging:LogLevel:Microsoft.AspNetCore.Hosting.Diagnostics=Information" + (dataFile == null ? "" : $" --data \"{dataFile}\""))
        {
            // Stored before the startup wait, so the server's Output is available for the failure
            // message.
            Url = $"http://127.0.0.1:{port}";
            DataFile = dataFile;
            // The first output line containing "Data:" counts as the start; if none arrives within
            // 30 s, the constructor fails with everything the server printed.
            Assert.True(WaitForLine(l => l.Contains("Data:"), 0, 30000), "server did not start:\n" + Output);
            // Then tries up to 100 connections 100 ms apart, about 10 s, and returns at the first
            // success. If all fail, the constructor still returns.
            for (var i = 0; i < 100; i++)
            {
                try { using var c = new TcpClient(); c.Connect(IPAddress.Loopback, port); return; } catch (SocketException) { Thread.Sleep(100); }
            }
        }
        /// <summary>Stops this server and starts a fresh one at the same address: data reloaded, issued tokens forgotten.</summary>
        public ServerProcess Restart() { Dispose(); return new ServerProcess(new Uri(Url).Port, DataFile); }

        /// <summary>Posts JSON to an API path (after /api) signed in as <paramref name="user"/>; returns the status and body.</summary>
        public (int Status, string Body) Post(string path, string json, string user = "demo", string password = "Demo@2026")
        {
            // Each call makes a new client and fetches a new password-grant token, so every Post
            // is a separate sign-in.
            using var http = new System.Net.Http.HttpClient();
            var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "password", ["username"] = user, ["password"] = password });
            // The token is read from the access_token field of the /connect/token reply.
            var token = System.Text.Json.Nodes.JsonNode.Parse(http.PostAsync(Url + "/connect/token", form).Result.Content.ReadAsStringAsync().Result)["access_token"].ToString();
            var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, Url + "/api" + path) { Content = new System.Net.Http.StringContent(json, System.Text.Encoding.UTF8, "application/json") };
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            var response = http.Send(request);
            // Error statuses are returned, not thrown, so tests can assert on them.
            return ((int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }
        /// <summary>
        /// Binding port 0 lets the OS pick a free port; the listener stops at once so the server
        /// can bind it.
        /// </summary>
        static int FreePort() { var l = new TcpListener(IPAddress.Loopback, 0); l.Start(); var p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; }
    }

    /// <summary>The phone: the Device program, driven through its commands.</summary>
    public sealed class PhoneProcess : Program
    {
        /// <summary>
        /// The phone's data directory, including its preferences file. Passing an earlier phone's
        /// directory carries its stored state over.
        /// </summary>
        public string DataDir { get; }
        /// <summary>
        /// The ??= inside the base call sets the dataDir parameter itself, so DataDir below holds
        /// the same temp path the phone was started with.
        /// </summary>
        public PhoneProcess(string server, string dataDir = null, IDictionary<string, string> env = null)
            : base(Paths.Built("Device", "Device"), $"--server {server} --data \"{dataDir ??= Paths.NewTemp()}\"", env)
        {
            DataDir = dataDir;
            // Waits for the first idle, so the constructor returns only once the phone is ready
            // for commands.
            Do("screen");
        }

        /// <summary>Sends a command, waits until the phone is idle and returns what it printed since, the settled screen last.</summary>
        public string Do(string command, int timeoutMs = 40000)
        {
            int from;
            // Output is counted from here, so Do returns only what this command produced.
            lock (Lines) from = Lines.Count;
            Proc.StandardInput.WriteLine(command);
            // Each command is followed by wait, and the line "> idle" is taken as the sign the
            // phone has settled.
            Proc.StandardInput.WriteLine("wait");
            Proc.StandardInput.Flush();
            var idle = -1;
            // The result is ignored: after a timeout Do still returns whatever was printed, and
            // the caller's assertions fail on it.
            WaitForLine(l => l == "> idle", from, timeoutMs);
            var sw = Stopwatch.StartNew();
            // For up to 5 more seconds it waits until an empty line follows "> idle", taken as the
            // end of the screen printed after it. If no idle line exists, the loop stops at once.
            while (sw.ElapsedMilliseconds < 5000)
            {
                lock (Lines)
                {
                    idle = Lines.FindIndex(from, l => l == "> idle");
                    if (idle < 0 || Lines.FindIndex(idle + 1, l => l.Length == 0) > 0) break;
                }
                Thread.Sleep(20);
            }
            lock (Lines) return string.Join("\n", Lines.Skip(from));
        }

        /// <summary>The screen as it is now.</summary>
        public string Screen()
        {
            // The command echo and earlier output come before the last "> idle"; the 6 skips that
            // marker's characters.
            var text = Do("screen");
            var i = text.LastIndexOf("> idle", StringComparison.Ordinal);
            return i < 0 ? text : text.Substring(i + 6);
        }

        /// <summary>Repeats `screen` until it shows <paramref name="text"/>.</summary>
        public string WaitFor(string text, int timeoutMs = 30000)
        {
            var sw = Stopwatch.StartNew();
            string s;
            // Reads the screen about every 200 ms; on timeout it returns the last screen instead
            // of failing, leaving the check to the caller.
            do { s = Screen(); if (s.Contains(text)) return s; Thread.Sleep(200); } while (sw.ElapsedMilliseconds < timeoutMs);
            return s;
        }

        /// <summary>Signs in from the consent popup or the login page (default language) and returns the main page's screen.</summary>
        public string SignIn(string user = "demo", string password = "Demo@2026")
        {
            // The consent popup only shows on a fresh data directory, so it is accepted only when
            // present.
            if (Screen().Contains("PrivacyPolicyConfirmPage")) Do("tap 同意");
            Do("type userName " + user);
            Do("type password " + password);
            Do("tap 登录");
            // The main page is recognised by its tabs line.
            return WaitFor("tabs:");
        }

        /// <summary>A value the app keeps in the phone's preferences file, or null.</summary>
        public string Preference(string key)
        {
            var file = Path.Combine(DataDir, "shared_prefs", "preferences.json");
            // Retries up to 40 times, 50 ms apart, while the file is unreadable or half-written;
            // after that, the exception propagates. A missing key gives null.
            for (var i = 0; ; i++)
                try { return System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(file))?[key]?.ToString(); }
                catch (Exception e) when (i < 40 && (e is IOException || e is System.Text.Json.JsonException)) { Thread.Sleep(50); } // being replaced
        }

        /// <summary>
        /// Asks the phone to end itself and waits up to 10 s, so Exited can then be checked.
        /// </summary>
        public void Quit() { Proc.StandardInput.WriteLine("quit"); Proc.WaitForExit(10000); }
        public bool Exited => Proc.HasExited;
    }
}
