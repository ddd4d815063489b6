// The Device program: a person holds the phone through stdin/stdout (see README: commands and options).
using System;
using System.IO;
using System.Threading;
using DeviceHost;

string server = null, data = Path.Combine(Directory.GetCurrentDirectory(), "device-data");
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
    else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else { Console.Error.WriteLine("usage: Device [--server URL] [--data DIR]"); return 2; }
}

var output = new object();
void Say(string text) { lock (output) Console.WriteLine(text); }

string lastScreen = null;
var commandRunning = false;
void Show(PhoneSession s, bool always)
{
    var screen = s.Screen();
    lock (output)
    {
        if (!always && screen == lastScreen) return;
        lastScreen = screen;
        Console.WriteLine(screen);
        Console.WriteLine();
    }
}

// An exception escaping a thread-pool thread ends the process, as on the phone; say so first.
AppDomain.CurrentDomain.UnhandledException += (s, e) => Say("! crash: " + e.ExceptionObject);
var events = new[] { "toast", "alert", "sheet", "prompt", "intent", "install", "killed", "crash", "exception", "finished", "notification", "fingerprint", "quit" };
var session = PhoneSession.Launch(server, data, null, (kind, text) => { if (Array.IndexOf(events, kind) >= 0) Say($"! {kind}: {text}"); });
Show(session, true);

// Whatever changes between commands (answers arriving, timers) is shown once it settles.
var watcher = new Thread(() =>
{
    string seen = null;
    while (true)
    {
        Thread.Sleep(400);
        if (Volatile.Read(ref commandRunning)) { seen = null; continue; }
        var screen = session.Screen();
        if (screen == seen) Show(session, false);
        seen = screen;
    }
}) { IsBackground = true };
watcher.Start();

string input;
while ((input = Console.ReadLine()) != null)
{
    input = input.Trim();
    if (input.Length == 0) continue;
    var sp = input.IndexOf(' ');
    var cmd = sp < 0 ? input : input.Substring(0, sp);
    var rest = sp < 0 ? "" : input.Substring(sp + 1).Trim();
    string result;
    Volatile.Write(ref commandRunning, true);
    try
    {
        switch (cmd)
        {
            case "tap": result = session.Tap(rest); break;
            case "type":
                {
                    // FIELD may be quoted: type "User name" alice
                    var quoted = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;
                    var s2 = quoted > 0 ? quoted + 1 : rest.IndexOf(' ');
                    result = s2 < 0 || s2 >= rest.Length ? "type FIELD TEXT" : session.Type(rest.Substring(0, s2).Trim('"'), rest.Substring(s2 + 1));
                    break;
                }
            case "enter": result = session.Enter(rest); break;
            case "back": result = session.Back(); break;
            case "pull": result = session.Pull(); break;
            case "answer": result = session.Answer(rest); break;
            case "notify": result = session.Notify(rest); break;
            case "set":
                {
                    var s2 = rest.IndexOf(' ');
                    result = s2 < 0 ? session.Set(rest, "") : session.Set(rest.Substring(0, s2), rest.Substring(s2 + 1).Trim());
                    break;
                }
            case "install": result = session.Install(rest, true); break;
            case "uninstall": result = session.Install(rest, false); break;
            case "home": result = session.Home(); break;
            case "resume": result = session.Resume(); break;
            case "launch": result = session.Relaunch(); break;
            case "wait": session.WaitIdle(); result = "idle"; break;
            case "screen": result = null; break;
            case "quit": session.Dispose(); return 0;
            default: result = "commands: tap TEXT | type FIELD TEXT | enter FIELD | back | pull | answer BUTTON | notify JSON | screen | set WHAT VALUE | install PKG | uninstall PKG | home | resume | launch | wait | quit"; break;
        }
    }
    catch (Exception ex) { result = "error: " + (ex.InnerException ?? ex).Message; }
    if (result != null) Say("> " + result);
    Show(session, true);
    Volatile.Write(ref commandRunning, false);
}
session.Dispose();
return 0;
