// The game's start: the host's part and no more. It creates the one object that the scene holds (Launch),
// runs the game at 60 frames a second of game time and takes the player's commands from standard input,
// one a line, printing after each the open views, the loaded level, the game's log and the texts shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// How many entries of Host.Log have been printed. Print starts from here and advances it, so
    /// no entry is printed twice.
    /// </summary>
    static int s_Logged;
    /// <summary>
    /// Holds the last text printed for each Text component. The reference comparer bypasses the
    /// engine Object's overridden Equals, which counts any two destroyed objects as equal, so each
    /// component keeps its own entry.
    /// </summary>
    static readonly Dictionary<UnityEngine.UI.Text, string> s_Shown = new Dictionary<UnityEngine.UI.Text, string>(ReferenceEqualityComparer.Instance);

    static void Main(string[] args)
    {
        // An optional first argument is handed to Host as its save path. It is set before Reset
        // and the first step, so both can already use it.
        if (args.Length > 0) Host.SavePath = args[0];
        Host.Reset(true);
        // The new object is active, so AddComponent runs Launch's Awake and OnEnable at once.
        new GameObject("Launch").AddComponent<Launch>();
        // One Host.Step runs before the first Print, so the state printed before any command is
        // the state after that step.
        Host.Step();
        Print();
        string line;
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps: "  drag  Btn 1 2 " gives drag, Btn, 1, 2.
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped with no echo and no
            // Print.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // A bad command throws: an unknown word, a missing argument, or an unparsable number
            // or enum name. Its message is printed, the session goes on, and Print still runs
            // after it.
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("  ! " + e.Message); }
            Print();
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static Vector2[] Points(string[] w, int from)
    {
        var points = new List<Vector2>();
        // Pairs the words from index from onward, and an odd last word is dropped. For example,
        // "move Btn 1 2 3" with from 2 gives the single point (1, 2).
        for (int i = from; i + 1 < w.Length; i += 2) points.Add(new Vector2(F(w[i]), F(w[i + 1])));
        return points.ToArray();
    }

    /// <summary>
    /// Dispatches on the first word only. Extra words are ignored, and a missing one throws
    /// IndexOutOfRangeException, which Main reports. Enum.Parse here is case-sensitive and also
    /// accepts numbers.
    /// </summary>
    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "click": Host.Click(w[1]); break;
            case "down": Host.Down(w[1]); break;
            case "move": Host.Move(w[1], Points(w, 2)); break;
            case "up": Host.Up(w[1]); break;
            case "drag": Host.Drag(w[1], Points(w, 2)); break;
            // mouse takes no target name, so its points start at index 1.
            case "mouse": Host.Mouse(Points(w, 1)); break;
            case "wait": Host.Wait(F(w[1])); break;
            case "tilt": Host.Tilt(F(w[1]), F(w[2]), F(w[3])); break;
            case "turn": Host.Turn((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), w[1])); break;
            case "mic": Host.Mic(F(w[1])); break;
            case "battery": Host.Battery((BatteryStatus)Enum.Parse(typeof(BatteryStatus), w[1])); break;
            case "brightness": Host.Brightness(int.Parse(w[1])); break;
            case "network": Host.Network((NetworkReachability)Enum.Parse(typeof(NetworkReachability), w[1])); break;
            case "language": Host.Language((SystemLanguage)Enum.Parse(typeof(SystemLanguage), w[1])); break;
            case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
    }

    /// <summary>
    /// Active direct children of Canvas whose names start with LevelPrefab count as the level, and
    /// all others as views. Without a Canvas, the views line is empty and the level shows "-".
    /// </summary>
    static void Print()
    {
        var canvas = Host.Find("Canvas");
        var open = new List<string>();
        if (canvas != null)
            for (int i = 0; i < canvas.transform.childCount; i++)
                if (canvas.transform.GetChild(i).gameObject.activeSelf) open.Add(canvas.transform.GetChild(i).name);
        Console.WriteLine("  views: " + string.Join(", ", open.Where(n => !n.StartsWith("LevelPrefab"))));
        // Only the first active LevelPrefab child is named.
        Console.WriteLine("  level: " + (open.FirstOrDefault(n => n.StartsWith("LevelPrefab")) ?? "-"));
        for (; s_Logged < Host.Log.Count; s_Logged++) Console.WriteLine("  " + Host.Log[s_Logged]);
        if (canvas != null) PrintTexts(canvas.transform, "");
    }

    // The texts on the screen under t that are new or changed since they were last printed, by their paths.
    static void PrintTexts(Transform t, string path)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            // The engine's == makes a destroyed child equal null. An inactive child is skipped
            // with its whole subtree, so texts under it are not printed while it is hidden.
            if (child == null || !child.gameObject.activeSelf) continue;
            // same counts the siblings sharing this child's name, and index counts those before
            // it. Three children called Item become Item[0], Item[1] and Item[2], while a unique
            // name gets no suffix.
            int same = 0, index = 0;
            for (int j = 0; j < t.childCount; j++)
                if (t.GetChild(j) != null && t.GetChild(j).name == child.name) { if (j < i) index++; same++; }
            var name = path + child.name + (same > 1 ? "[" + index + "]" : "");
            var text = child.GetComponent<UnityEngine.UI.Text>();
            // A Text missing from s_Shown compares as "", so an empty text is never printed. A
            // disabled Text is not printed, but its children are still walked.
            if (text != null && text.enabled && (s_Shown.TryGetValue(text, out var shown) ? shown : "") != text.text)
                Console.WriteLine("  text: " + name + " = " + (s_Shown[text] = text.text));
            PrintTexts(child, name + "/");
        }
    }
}
