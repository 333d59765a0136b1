// Test harness: starts the stand-in server with a test's replies, points the game at it, builds the example's
// scenes and runs frames until a condition holds. The scripts keep static state: it is put back before each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
    static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();
    static int sfsPort, httpPort;

    protected StandInServer Server;
    protected StringWriter Output = new StringWriter();

    static Harness()
    {
        // The test runner holds pool threads; without spare ones the server's answers can wait long for a thread.
        ThreadPool.SetMinThreads(8, 8);
        foreach (Type type in typeof(SFS).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly) statics[field] = field.GetValue(null);
        }
    }

    /// <summary>Starts the server with these replies and loads the scene, all state fresh; before runs just ahead of
    /// the load (what earlier scenes would have left, e.g. the login's statics).</summary>
    protected void Start(string scene, string replies = "{}", Action before = null)
    {
        Server?.Stop();
        // The last scene and its client go: the last connection's loss stays in the old client's queue, read by no one.
        Engine.Reset();
        SFS_Online.sfs.Disconnect();
        foreach (var (field, value) in statics) field.SetValue(null, value);
        SFS_Online.sfs = (Sfs2X.SmartFox)typeof(SFS_Online).GetMethod("NewClient", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        Server = new StandInServer(replies);
        Server.Start(sfsPort, httpPort);
        sfsPort = Server.SfsPort;
        httpPort = Server.HttpPort;
        Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + httpPort);
        SFS_Online.serverHost = "127.0.0.1";
        SFS_Online.serverPort = sfsPort;
        SFS.databaseAddress = "http://127.0.0.1:" + httpPort;
        Console.SetOut(Output);
        Scenes.RegisterAll();
        before?.Invoke();
        Engine.LoadScene(scene);
    }

    public void Dispose()
    {
        Server?.Stop();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    /// <summary>Runs frames of 0.1 s game time until the condition holds; fails after that many game seconds
    /// (and at least as many real ones, for answers that cross threads).</summary>
    protected void Until(Func<bool> condition, float seconds = 10, bool frames = true)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (float t = 0; !condition(); t += 0.1f)
        {
            if (t > seconds && clock.Elapsed.TotalSeconds > seconds) Assert.Fail("timed out; log:\n" + string.Join("\n", Server?.Log ?? new List<string>()) + "\n" + Output);
            if (frames) Engine.Frame(0.1f);
            Thread.Sleep(frames ? 3 : 30);
        }
    }

    /// <summary>Runs frames for that many game seconds.</summary>
    protected void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Engine.Frame(0.1f);
            Thread.Sleep(3);
        }
    }

    protected static T Find<T>() where T : MonoBehaviour => (T)Host.Find(typeof(T).Name);

    protected static object Call(string target, params string[] args) => Host.Call(target, args);

    protected static bool Shows(string text) => Host.Show().Contains(text);

    protected static string Toast => MessageManager.instance.toastText.text;

    /// <summary>The parameters (as JSON) of each extension request of that command the server received.</summary>
    protected List<string> Received(string cmd) =>
        Server.Log.Where(l => l.StartsWith("recv") && l.Contains("\"cmd\":\"" + cmd + "\""))
            .Select(l => Regex.Match(l, "\"p\":(.*)\\}$").Groups[1].Value).ToList();

    /// <summary>Typed params from name, value pairs (bool, int, double, string, int[], string[]).</summary>
    protected static string P(params object[] kv) => "{" + string.Join(", ", Enumerable.Range(0, kv.Length / 2).Select(i =>
        $"\"{kv[2 * i]}\": {{\"{kv[2 * i + 1] switch { bool => "bool", int => "int", double => "double", int[] => "int[]", string[] => "utf[]", _ => "utf" }}\": {JsonSerializer.Serialize(kv[2 * i + 1])}}}")) + "}";

    /// <summary>A reply-file entry: the command's n-th request gets the n-th answer (the last repeats); an answer
    /// "$reason" closes the connection with that reason instead.</summary>
    protected static string On(string cmd, params string[] answers) => $"\"{cmd}\": [" + string.Join(", ", answers.Select(a => a.StartsWith("$")
        ? $"[{{\"cmd\": \"$disconnect\", \"params\": {P("reason", a.Substring(1))}}}]"
        : $"[{{\"cmd\": \"{cmd}\", \"params\": {a}}}]")) + "]";
}
