// Test support: the server stand-in started once for the whole run, the game's start as the host
// does it, and the state a test begins from.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Roshambo.Networking;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class ServerFixture : IDisposable
{
    /// <summary>
    /// Walks up from the test binaries until a folder containing stubs/server is found.
    /// </summary>
    public static string Root = FindRoot();
    /// <summary>
    /// The same seed file the server loads; tests read users' emails, passwords, wallets and keys
    /// from it.
    /// </summary>
    public static JObject Seed = JObject.Parse(File.ReadAllText(Path.Combine(Root, "tests", "seed.json")));
    public static readonly List<string> Output = new List<string>();
    static Process server;

    public ServerFixture()
    {
        // The process handle is static, so a second construction of the fixture reuses the running
        // server.
        if (server != null) return;
        // Port 0 is passed to the server along with the seed path; the port it actually uses is
        // read back from its output.
        server = Process.Start(new ProcessStartInfo("node", $"\"{Path.Combine(Root, "stubs", "server", "server.js")}\" 0 \"{Path.Combine(Root, "tests", "seed.json")}\"")
        {
            RedirectStandardOutput = true, UseShellExecute = false,
        });
        var listening = new System.Threading.ManualResetEvent(false);
        string port = null;
        server.OutputDataReceived += (s, e) =>
        {
            // A null line marks the end of the output stream.
            if (e.Data == null) return;
            lock (Output) Output.Add(e.Data);
            // Only the first "listening on " line sets the port; its 13 characters are cut off to
            // leave the port text.
            if (port == null && e.Data.StartsWith("listening on")) { port = e.Data.Substring(13).Trim(); listening.Set(); }
        };
        server.BeginOutputReadLine();
        // Waits at most 20 s for that line before failing the whole run.
        if (!listening.WaitOne(20000)) throw new InvalidOperationException("the server stand-in did not start");
        Static.serverUrl = "http://127.0.0.1:" + port;
        // Chain RPC calls go to the /rpc path on the same server.
        Static.ethNetworkURL = Static.serverUrl + "/rpc";
    }

    public void Dispose()
    {
        // Kill throws InvalidOperationException if the process has already exited; that case is
        // ignored.
        try { server?.Kill(); } catch (InvalidOperationException) { }
        server = null;
    }

    static string FindRoot()
    {
        var dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs", "server"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir;
    }
}

/// <summary>
/// Every GameTest shares this collection and its one server. The assembly attribute above also
/// turns off parallel runs, since tests share the game's static state.
/// </summary>
[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

[Collection("game")]
public abstract class GameTest
{
    /// <summary>
    /// Messages logged since this test was constructed; written by the log handler and read under
    /// the same lock.
    /// </summary>
    protected readonly List<string> Logs = new List<string>();

    protected GameTest(ServerFixture server)
    {
        // The connection a previous test left open would still deliver its events.
        ServerManager.socket?.Manager.Close();
        ServerManager.socket = null;
        // Host.Reset runs before the fields below are cleared, so each test builds scenes on a
        // fresh engine.
        Host.Reset();
        Debug.unityLogger.logEnabled = true;
        Application.logMessageReceived += (message, stack, type) => { lock (Logs) Logs.Add(message); };
        // A new temporary data folder per test keeps saved files from carrying over.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "roshambo-tests-" + Guid.NewGuid().ToString("N"));
        // The account strings are reset to empty rather than null.
        foreach (var field in new[] { "username", "email", "sessionToken", "walletAddress", "privateKey", "encryptedJSON" })
            typeof(Static).GetField(field).SetValue(null, "");
        Static.playerData = null;
        Static.MatchHistory = new List<MatchData>();
        Static.currentMatch = Static.nextMatch = MatchData.nullMatch;
        Static.mouseCanDrag = true;
        // The private connected flag is cleared so the next sign-in opens a new connection.
        typeof(ServerManager).GetField("connected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // The reset engine stopped the supply queries that were still running.
        typeof(Roshambo.Blockchain.CardFunctions).GetField("routinesRunning", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Lang.SetLanguage(Lang.LANGUAGE.ENGLISH);
    }

    /// <summary>Runs a test on a client whose time zone is not UTC.</summary>
    protected static void AwayFromUtc(Action test)
    {
        var tz = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "America/New_York");
        TimeZoneInfo.ClearCachedData();
        try { test(); }
        finally { Environment.SetEnvironmentVariable("TZ", tz); TimeZoneInfo.ClearCachedData(); }
    }

    /// <summary>
    /// Counts the server output lines that start with line, under the Output lock.
    /// </summary>
    protected static int Srv(string line) { lock (ServerFixture.Output) return ServerFixture.Output.Count(l => l.StartsWith(line)); }

    /// <summary>
    /// Returns the first seed user with that username; First throws if there is none.
    /// </summary>
    public static JObject User(string name) => (JObject)ServerFixture.Seed["users"].First(u => (string)u["username"] == name);

    /// <summary>Builds the first scene as the engine would, then runs frames until the main menu is up.</summary>
    protected static void Boot()
    {
        Scenes.Register();
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "MainMenu"));
        Host.Frame();
        // Logging is switched on again after boot so that Logged sees later messages.
        Debug.unityLogger.logEnabled = true;
    }

    protected static TMPro.TMP_InputField Input(Component form, string name) => Scenes.Input(form, name);

    protected static T Find<T>(Component form, string name) where T : Component
    {
        // Looks up the named child under form and returns its component of type T.
        return form.transform.Find(name).GetComponent<T>();
    }

    /// <summary>Boots and signs in through the login form, as a player would, up to the game menu.</summary>
    protected static void SignIn(string name)
    {
        Boot();
        Scenes.mainMenu.ShowMenu(Scenes.loginSub);
        Host.Frame();
        Input(Scenes.login, "Email").text = (string)User(name)["email"];
        Input(Scenes.login, "Password").text = (string)User(name)["plainPassword"];
        // The wallet this device holds for the player.
        Static.walletAddress = (string)User(name)["wallet"];
        Static.privateKey = (string)User(name)["privateKey"];
        Scenes.login.LoginPressed();
        // Waits for both the game menu and player data that belongs to this user.
        Assert.True(Host.RunUntil(() => Host.ActiveScene == "GameMenu" && Static.playerData != null && Static.playerData.username == name));
    }

    protected bool Logged(string text)
    {
        // Matches text anywhere in any message logged since this test was constructed.
        lock (Logs) return Logs.Any(l => l.Contains(text));
    }
}
