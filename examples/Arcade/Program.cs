// The start: plays the engine's part. Registers the scenes, starts the app and feeds it commands.
//   dotnet run --project examples/Arcade [-- [SCENE] [--script FILE] [--save DIR] [--seed N]]
// Saved data (PlayerPrefs) lives in DIR, default ~/.dreamland-arcade. Commands, one per line (world units):
//   wait S | tap X Y | down X Y | move X Y | up X Y | drag X1 Y1 X2 Y2 S | hold X Y S | key NAME
//   click NAME (Button onClick / Toggle flip) | slide NAME VALUE (Slider) | rotate Portrait|LandscapeLeft|... (the device)
//   internet on|off | show | where NAME (each active object's world position) | seed N | restart (quit and start again on the same saved data) | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "Splash", script = null;
        string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dreamland-arcade");
        int seed = -1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--script") script = args[++i];
            else if (args[i] == "--save") save = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else scene = args[i];
        }
        Host.RegisterScenes();
        if (!Host.Scenes.Contains(scene))
        {
            Console.Error.WriteLine("no scene " + scene + "; scenes: " + string.Join(", ", Host.Scenes));
            return 2;
        }
        Directory.CreateDirectory(save);
        Host.Start(save, scene, seed);
        TextReader input = script != null ? new StreamReader(script) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            try
            {
                if (!Host.Command(line)) break;
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + line + ": " + e);
            }
            if (EngineHost.QuitRequested) { Console.WriteLine("(the app quit)"); break; }
        }
        return 0;
    }
}

// The host's actions, shared by Program and the tests' fixture.
public static class Host
{
    public static readonly List<string> Scenes = new List<string>();
    static string savePath;

    public static void RegisterScenes()
    {
        if (Scenes.Count > 0) return;
        foreach (var type in typeof(Host).Assembly.GetTypes())
            foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                var a = m.GetCustomAttribute<SceneAttribute>();
                if (a == null) continue;
                EngineHost.RegisterScene(a.Name, (Action)Delegate.CreateDelegate(typeof(Action), m));
                Scenes.Add(a.Name);
            }
    }

    // A fresh app start on save folder `path` (the project's static state too), then `scene` loads.
    public static void Start(string path, string scene, int seed = -1)
    {
        savePath = path;
        ResetStatics();
        EngineHost.Reset(path);
        foreach (var l in Layers) EngineHost.SetLayerName(l.Key, l.Value);
        if (seed >= 0) UnityEngine.Random.InitState(seed);
        if (scene != null) Load(scene);
    }

    // The project's layers (Unity's built-in ones, then those the code names).
    static readonly Dictionary<int, string> Layers = new Dictionary<int, string>
    {
        { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" },
        { 8, "KinderWalls" }, { 9, "ScoreText" },
    };

    // Opens a scene at once (as the editor's play button does) and runs its first frame.
    public static void Load(string scene)
    {
        EngineHost.LoadSceneNow(scene);
        EngineHost.Step();
    }

    // A new process would start with the classes' static fields at their initial values: they are noted once
    // (before the first start) and put back at every start; a collection comes back as a new copy.
    static List<KeyValuePair<FieldInfo, object>> statics;

    static void ResetStatics()
    {
        if (statics == null)
        {
            statics = new List<KeyValuePair<FieldInfo, object>>();
            var types = new HashSet<Type>();
            foreach (var t in typeof(TicketKeeper).Assembly.GetTypes())
                for (var b = t; b != null && b.Assembly == t.Assembly && !b.ContainsGenericParameters; b = b.BaseType)
                    types.Add(b);
            foreach (var t in types)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
            }
        }
        foreach (var s in statics)
        {
            object v = s.Value;
            if (v is Array a) v = a.Clone();
            else if (v is System.Collections.ICollection c)
                v = c.Count == 0 ? Activator.CreateInstance(v.GetType()) : Activator.CreateInstance(v.GetType(), v);
            s.Key.SetValue(null, v);
        }
    }

    static Vector2 Screen(float x, float y)
    {
        var cam = UnityEngine.Camera.main;
        if (cam == null) return new Vector2(x, y);
        var p = cam.WorldToScreenPoint(new Vector3(x, y, 0));
        return new Vector2(p.x, p.y);
    }

    public static void Wait(float seconds) => EngineHost.Run(seconds);
    public static void Down(float x, float y) { EngineHost.TouchDown(Screen(x, y)); EngineHost.Step(); }
    public static void Move(float x, float y) { EngineHost.TouchMove(Screen(x, y)); EngineHost.Step(); }
    public static void Up(float x, float y) { EngineHost.TouchUp(Screen(x, y)); EngineHost.Step(); }
    public static void Tap(float x, float y) { Down(x, y); Up(x, y); }

    public static void Hold(float x, float y, float seconds) { Down(x, y); Wait(seconds); Up(x, y); }

    public static void Drag(float x1, float y1, float x2, float y2, float seconds)
    {
        Down(x1, y1);
        int n = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime));
        for (int i = 1; i <= n; i++) Move(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n);
        Up(x2, y2);
    }

    public static void Key(string name) { EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); EngineHost.Step(); }

    // A player's click on the active Button (or Toggle) named `name`, the top-most one if several; false when there is none.
    public static bool Click(string name)
    {
        var b = TopMost(UnityEngine.Object.FindObjectsOfType<Button>().Where(x => x.name == name && x.isActiveAndEnabled && x.interactable));
        var t = b == null ? TopMost(UnityEngine.Object.FindObjectsOfType<Toggle>().Where(x => x.name == name && x.isActiveAndEnabled)) : null;
        if (b == null && t == null) return false;
        if (b != null) b.onClick.Invoke(); else t.isOn = !t.isOn;
        EngineHost.Step();
        return true;
    }

    // The one drawn last (on top): the greatest path of sibling indices from its root (roots in creation order).
    static T TopMost<T>(IEnumerable<T> items) where T : Component
    {
        var list = items.ToList();
        if (list.Count < 2) return list.FirstOrDefault();
        var roots = EngineHost.AllObjects();
        List<int> Path(Transform x)
        {
            var p = new List<int>();
            for (; x.parent != null; x = x.parent) p.Insert(0, x.GetSiblingIndex());
            p.Insert(0, roots.IndexOf(x.gameObject));
            return p;
        }
        int Compare(List<int> a, List<int> c)
        {
            for (int i = 0; i < Math.Min(a.Count, c.Count); i++) if (a[i] != c[i]) return a[i].CompareTo(c[i]);
            return a.Count.CompareTo(c.Count);
        }
        return list.Select(x => new { x, p = Path(x.transform) }).Aggregate((m, n) => Compare(n.p, m.p) > 0 ? n : m).x;
    }

    // The player moves the active Slider named `name` to value.
    public static bool Slide(string name, float value)
    {
        var s = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(x => x.name == name && x.isActiveAndEnabled);
        if (s == null) return false;
        s.value = value;
        EngineHost.Step();
        return true;
    }

    // Every active text as (object name, text).
    public static List<KeyValuePair<string, string>> Texts()
    {
        var list = new List<KeyValuePair<string, string>>();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            list.Add(new KeyValuePair<string, string>(t.name, t.text));
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
            list.Add(new KeyValuePair<string, string>(t.name, t.text));
        return list;
    }

    // What the player hears: every playing AudioSource as "clip@volume".
    public static List<string> Sounds() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null)
        .Select(a => a.clip.name + "@" + a.volume.ToString("0.##", CultureInfo.InvariantCulture)).ToList();

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.Append("[" + SceneManager.GetActiveScene().name + "] t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture)
            + "s tickets=" + TicketKeeper.GetTickets() + " screen=" + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + "\n");
        sb.Append("  texts: " + string.Join(" | ", Texts().Where(p => !string.IsNullOrEmpty(p.Value)).Select(p => p.Key + "=\"" + p.Value.Replace("\n", "\\n") + "\"")) + "\n");
        var controls = UnityEngine.Object.FindObjectsOfType<Slider>().Select(x => x.name + "=" + x.value.ToString("0.##", CultureInfo.InvariantCulture))
            .Concat(UnityEngine.Object.FindObjectsOfType<Toggle>().Select(x => x.name + "=" + (x.isOn ? "on" : "off")))
            .Concat(UnityEngine.Object.FindObjectsOfType<Button>().Select(x => x.GetComponent<Image>())
                .Where(i => i != null && i.sprite != null && i.sprite.name != i.name).Select(i => i.name + "[" + i.sprite.name + "]"));
        sb.Append("  controls: " + string.Join(", ", controls) + "\n");
        sb.Append("  sounds: " + string.Join(", ", Sounds()) + "\n");
        var names = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => !t.name.StartsWith("~") && t.GetComponent<TMP_Text>() == null && t.GetComponent<Text>() == null).Select(t => t.name)
            .GroupBy(n => n).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
        sb.Append("  objects: " + string.Join(", ", names));
        return sb.ToString();
    }

    // Each active object named `name` with its world position, in the units that tap and drag take.
    public static string Where(string name)
    {
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name)
            .Select(t => name + " (" + t.position.x.ToString("0", CultureInfo.InvariantCulture) + ", " + t.position.y.ToString("0", CultureInfo.InvariantCulture) + ")").ToList();
        return found.Count > 0 ? string.Join("\n", found) : "! none " + name;
    }

    // Runs one command line; false on quit.
    public static bool Command(string line)
    {
        var w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0].ToLowerInvariant())
        {
            case "wait": Wait(F(1)); break;
            case "tap": Tap(F(1), F(2)); break;
            case "down": Down(F(1), F(2)); break;
            case "move": Move(F(1), F(2)); break;
            case "up": Up(F(1), F(2)); break;
            case "drag": Drag(F(1), F(2), F(3), F(4), F(5)); break;
            case "hold": Hold(F(1), F(2), F(3)); break;
            case "key": Key(w[1]); break;
            case "click":
                if (!Click(line.Substring(line.IndexOf(' ') + 1).Trim())) Console.WriteLine("! no active button " + w[1]);
                break;
            case "slide": if (!Slide(w[1], F(2))) Console.WriteLine("! no active slider " + w[1]); break;
            case "show": Console.WriteLine(Show()); break;
            case "where": Console.WriteLine(Where(line.Substring(line.IndexOf(' ') + 1).Trim())); break;
            case "rotate": EngineHost.SetDeviceOrientation((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), w[1], true)); EngineHost.Step(); break;
            case "internet": EngineHost.SetInternetReachable(w[1] == "on"); break;
            case "focus": EngineHost.SendApplicationFocus(w[1] == "on"); EngineHost.Step(); break;
            case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
            case "restart": Console.WriteLine("(restart)"); Start(savePath, "Splash"); break;
            case "quit": return false;
            default: Console.WriteLine("! unknown command: " + line); break;
        }
        return true;
    }
}
