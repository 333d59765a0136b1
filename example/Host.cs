// The host's part of the card-game client: what Unity does (scenes, the frame loop, taps), run as a console
// program. Commands on standard input (run at the start of a frame, as taps are): show, call <Component>.<Method> [args]
// or <object>.SetActive True|False, set <Component>.<field> <text>, key <KeyCode>, offline, online, pause, resume,
// wait <seconds>, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    const float FrameTime = 1f / 30;

    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        Engine.LoadScene(args.Length > 0 ? args[0] : "SplashScreen");
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double frameStart = 0, waitUntil = 0;
        string scene = null;
        while (true)
        {
            if (scene != Engine.CurrentScene) Console.WriteLine("scene " + (scene = Engine.CurrentScene));
            double now = clock.Elapsed.TotalSeconds;
            bool quit = false;
            Engine.Frame((float)(now - frameStart), () =>
            {
                while (!quit && now >= waitUntil && commands.TryTake(out string command))
                {
                    Console.WriteLine("> " + command);
                    if (command.Trim() == "quit") quit = true;
                    else waitUntil = now + Run(command);
                }
            });
            frameStart = now;
            if (quit || commands.IsCompleted && now >= waitUntil) { Engine.Quit(); return; }
            Thread.Sleep(TimeSpan.FromSeconds(FrameTime));
        }
    }

    /// <summary>Runs one command; returns how many seconds to wait before the next one.</summary>
    public static float Run(string command)
    {
        string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return 0;
        try
        {
            switch (words[0])
            {
                case "show": Console.Write(Show()); break;
                case "call": Call(words[1], words.Skip(2).SelectMany(w => w.Split(' ')).ToArray()); break;
                case "set": Set(words[1], words.Length > 2 ? words[2] : ""); break;
                case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1])); break;
                case "offline": Engine.Offline = true; break;
                case "online": Engine.Offline = false; break;
                case "pause": Engine.Pause(true); break;
                case "resume": Engine.Pause(false); break;
                case "wait": return float.Parse(words[1]);
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e));
        }
        return 0;
    }

    /// <summary>The component of that type name, preferring one that is active.</summary>
    public static MonoBehaviour Find(string typeName)
    {
        var all = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true))
            .Where(c => c.GetType().Name == typeName).ToList();
        return all.FirstOrDefault(c => c.gameObject.activeInHierarchy) ?? all.FirstOrDefault()
            ?? throw new ArgumentException("no component " + typeName);
    }

    public static object Call(string target, params string[] args)
    {
        string[] parts = target.Split('.');
        // A GameObject's own method goes to the object of that name, as a button's OnClick does (NolimitData.SetActive True).
        object receiver = typeof(GameObject).GetMethods().Any(m => m.Name == parts[1]) ? Named(parts[0]) : Find(parts[0]);
        // The first overload the arguments fit, e.g. OnClickProfile 2 (a number) or OnClickProfile Avatar2/Frame (an Image).
        foreach (MethodInfo method in receiver.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .Where(m => m.Name == parts[1] && m.GetParameters().Length == args.Length))
        {
            object[] values;
            try { values = method.GetParameters().Select((p, i) => Argument(args[i], p.ParameterType)).ToArray(); }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is InvalidCastException) { continue; }
            return method.Invoke(receiver, values);
        }
        throw new ArgumentException("no " + target + " taking " + string.Join(" ", args));
    }

    /// <summary>A text, number, or the object a button passes, named by the end of its path (e.g. Seat2/Sit).</summary>
    static object Argument(string text, Type type)
    {
        if (!typeof(Component).IsAssignableFrom(type)) return Convert.ChangeType(text, type);
        return Named(text).GetComponent(type);
    }

    /// <summary>The object named by the end of its path (e.g. Seat2/Sit, NolimitData).</summary>
    static GameObject Named(string path)
    {
        static string Path(Transform t) => t.parent ? Path(t.parent) + "/" + t.name : t.name;
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).FirstOrDefault(t => Path(t).EndsWith("/" + path))?.gameObject
            ?? throw new InvalidOperationException("no object " + path);
    }

    public static void Set(string target, string text)
    {
        string[] parts = target.Split('.');
        MonoBehaviour component = Find(parts[0]);
        FieldInfo field = component.GetType().GetField(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        object value = field.GetValue(component);
        if (value is InputField input) input.text = text;
        else if (value is Text label) label.text = text;
        else field.SetValue(component, Convert.ChangeType(text, field.FieldType));
    }

    public static string Show()
    {
        var text = new StringBuilder();
        foreach (GameObject root in Engine.Roots) Show(root.transform, 0, text);
        return text.ToString();
    }

    static void Show(Transform node, int depth, StringBuilder text)
    {
        if (!node.gameObject.activeSelf) return;
        text.Append(new string(' ', depth * 2)).Append(node.name);
        if (node.GetComponent<Text>() is Text label && label.text != "") text.Append(" \"").Append(label.text).Append('"');
        if (node.GetComponent<InputField>() is InputField input) text.Append(" [").Append(input.text).Append(']');
        if (node.GetComponent<Image>() is Image image)
            text.Append(" image=").Append(image.sprite ? image.sprite.name : "none").Append(image.fillAmount < 1 ? " fill=" + image.fillAmount.ToString("0.00") : "");
        if (node.localScale != Vector3.one) text.Append(" scale=").Append(node.localScale);
        text.AppendLine();
        for (int i = 0; i < node.childCount; i++) Show(node.GetChild(i), depth + 1, text);
    }
}
