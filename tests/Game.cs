// Test helper: a fresh game per test, against a fresh stand-in server with short rounds, driven
// through the player's own commands and scene table.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    static readonly string root = FindRoot();
    readonly Process server;
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// A fresh folder name per Game, from a Guid in the "N" format (32 hex digits, no hyphens); the
    /// scripts get it as UNITY_PERSISTENT_DATA_PATH, and it lives across FreshStart calls until
    /// Dispose deletes it.
    /// </summary>
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "aduq-test-" + Guid.NewGuid().ToString("N"));
    public readonly GamePlayer Player;
    public readonly int Port;

    public Game(Dictionary<string, string> settings = null, bool toLogin = true)
    {
        // A port free at this moment, so servers from one test after another do not clash.
        Port = FreePort();
        ProcessStartInfo start = new ProcessStartInfo("node", Path.Combine(root, "stubs", "game-server", "server.js"))
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        start.Environment["ADUQ_SERVER_PORT"] = Port.ToString();
        start.Environment["ADUQ_BET_TIME"] = "3";
        start.Environment["ADUQ_REVEAL_DELAY"] = "50";
        start.Environment["ADUQ_WIN_STAY_TIME"] = "1";
        // Applied after the defaults, so a test's own settings override them.
        foreach (KeyValuePair<string, string> setting in settings ?? new Dictionary<string, string>()) start.Environment[setting.Key] = setting.Value;
        server = Process.Start(start);
        // ReadLine blocks until the server writes its first line, so the game is not started
        // before the server reports itself.
        if (!server.StandardOutput.ReadLine().Contains("stand-in server")) throw new InvalidOperationException("the stand-in server did not start");

        // The URL ends in "/" because request paths are added straight after it, as in
        // "axhLogin.php" in MenuTests.
        Environment.SetEnvironmentVariable("ADUQ_API_URL", "http://localhost:" + Port + "/");
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        // Cleared so the picker stub makes no choice until a test names an image; each new Game
        // also wipes what the previous test set.
        Environment.SetEnvironmentVariable("PICKER_IMAGE", null);
        Environment.SetEnvironmentVariable("ADUQ_PUBLISH_TYPE", null);
        UnityEngine.Debug.output = line => Console.WriteLine("log: " + line);
        // The player writes its command output to this writer, which Do clears before each batch
        // and then reads.
        Player = new GamePlayer(output);
        FreshStart(toLogin);
    }

    /// <summary>The scripts' static fields as they are when the app launches.</summary>
    static readonly List<(FieldInfo, object)> launchState = typeof(GlobalSystem).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToList();

    /// <summary>Starts the game as a new run of the app would: its static state as at launch.</summary>
    public void FreshStart(bool toLogin = true, Action setup = null)
    {
        // The engine is reset before the static fields, so objects left by the previous run are
        // gone before the scripts' state is rebuilt.
        Engine.Reset();
        foreach ((FieldInfo field, object value) in launchState)
        {
            // Nulls, strings and value types are written back exactly as they were captured at
            // launch.
            bool isPlain = value == null || value is string || value.GetType().IsValueType;
            // Any other object is replaced by a new instance of its runtime type, made with its
            // parameterless constructor. This gives each run an empty list or dictionary, instead
            // of the launch object that an earlier run may have filled.
            field.SetValue(null, isPlain ? value : Activator.CreateInstance(value.GetType()));
        }
        // Runs after the reset and before the player starts, so whatever it sets up is seen by the
        // first scene.
        setup?.Invoke();
        Player.Start();
        // Allows 15 seconds for the first scene, a longer limit than the 10-second default.
        if (toLogin) UntilScene("Login AduQ", 15);
    }

    public string Scene { get { return Application.loadedLevelName; } }

    public string Screen { get { return Player.Show(); } }

    /// <summary>Runs the player's commands, one a line, and returns what they printed.</summary>
    public string Do(string commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string line in commands.Split('\n')) Player.Execute(line);
        return output.ToString();
    }

    /// <summary>Runs frames until the condition holds; fails the test after the timeout.</summary>
    public void Until(Func<bool> condition, float seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            // Checked before each batch of frames, so a condition that already holds runs no
            // frames. A timeout fails the test with the scene name and a dump of the screen.
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out on scene " + Scene + ":\n" + Screen);
            Player.RunFrames(GamePlayer.FrameTime);
        }
    }

    /// <summary>Runs frames until the scene is loaded and has started.</summary>
    public void UntilScene(string scene, float seconds = 10)
    {
        Until(() => Scene == scene, seconds);
        // One more frame after the scene is loaded, so its start-up code has run before the test
        // looks at it.
        Player.RunFrames(GamePlayer.FrameTime);
    }

    public void UntilShown(string text, float seconds = 10)
    {
        Until(() => Screen.Contains(text), seconds);
    }

    /// <summary>The active texts whose object's path ends with the suffix, in hierarchy order.</summary>
    public static string[] Texts(string pathSuffix)
    {
        // Item1 is the object's hierarchy path and Item2 its GameObject; inactive objects are left
        // out.
        return GamePlayer.Objects().Where(o => o.Item1.EndsWith(pathSuffix) && o.Item2.activeInHierarchy)
            .Select(o => o.Item2.GetComponent<Text>().text).ToArray();
    }

    public T Find<T>(string name) where T : Component
    {
        return GamePlayer.Find<T>(name);
    }

    public static T The<T>() where T : UnityEngine.Object
    {
        // First throws when no object in the scene has a T component.
        return GamePlayer.Objects().Select(o => o.Item2.GetComponent(typeof(T)) as T).First(c => c != null);
    }

    public void Login(string user = "player1", string password = "secret1", string scene = "Lobby AduQ")
    {
        // After the login button, the game shows either the target scene or an announcement
        // pop-up; the loop below waits for whichever comes first.
        Do("type inputFieldUserID " + user + "\ntype inputFieldUserPassword " + password + "\nclick AduQLoginSystem.BtnLogin");
        Until(() => Scene == scene || Screen.Contains("txtAnnouncement"));
        // If the announcement came first, it is dismissed and the target scene is awaited.
        if (Scene != scene) Do("click AduQLoginPopUp.BtnYesAnnouncement");
        UntilScene(scene);
    }

    public void Dispose()
    {
        // The engine is reset before the server dies, so no script is still running frames against
        // it.
        Engine.Reset();
        // A test may already have stopped the server with StopServer, so it is killed only if it
        // is still running.
        if (!server.HasExited) server.Kill();
        server.Dispose();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    /// <summary>Stops the server's process answering anything, or lets it go on.</summary>
    public void PauseServer(bool isPaused)
    {
        // Sends SIGSTOP or SIGCONT through the Unix kill command. The process stays alive and
        // keeps its socket but answers nothing while stopped. WaitForExit waits for the kill
        // command, not for the server.
        Process.Start("kill", (isPaused ? "-STOP " : "-CONT ") + server.Id).WaitForExit();
    }

    public void StopServer()
    {
        server.Kill();
        server.WaitForExit();
    }

    public IReadOnlyList<Exception> Exceptions { get { return Engine.Exceptions; } }

    static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port. The listener is stopped at once so the
        // server can bind that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    static string FindRoot()
    {
        // Climbs from the test binaries' folder, one parent at a time, to the folder that holds
        // AduQ.sln.
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "AduQ.sln"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }
}
