// The start: plays the host's (Unity's) part. It registers the build scenes, loads scene 0, runs
// the frame loop and takes the host's commands from standard input, one a line:
//   wait <seconds> | click <object name> [n] | key <KeyCode> | tap <x> <y> | drag <x1> <y1> <x2> <y2> | screen | quit
// click takes the n-th (from 1; the first when n is left out) active object of that name. When the
// input ends, the player quits as quit does.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Scenes.Register();
        Application.LoadLevel(0);

        string line;
        while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        if (!UnityHost.QuitRequested)
        {
            Application.Quit();
        }
        return 0;
    }

    /// <summary>
    /// Carries out one host command and lets a frame or more pass.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        int needed = words[0] == "wait" ? 1 : words[0] == "tap" ? 2 : words[0] == "drag" ? 4 : 0;
        if (numbers.Length < needed || numbers.Take(needed).Any(float.IsNaN))
        {
            Console.Error.WriteLine("missing or unreadable number: " + line);
            return;
        }
        KeyCode key;
        switch (words[0])
        {
            case "wait":
                UnityHost.Run(numbers[0]);
                break;
            case "click":
                int n;
                if (words.Length > 2 && int.TryParse(words[words.Length - 1], out n))
                {
                    Click(string.Join(" ", words.Skip(1).Take(words.Length - 2)), n);
                }
                else
                {
                    Click(string.Join(" ", words.Skip(1)), 1);
                }
                break;
            case "key":
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out key) || !Enum.IsDefined(key))
                {
                    Console.Error.WriteLine("unknown key: " + line);
                    break;
                }
                UnityHost.PressKey(key);
                UnityHost.Step();
                UnityHost.Step();
                break;
            case "tap":
                Drag(new Vector3(numbers[0], numbers[1]), new Vector3(numbers[0], numbers[1]));
                break;
            case "drag":
                Drag(new Vector3(numbers[0], numbers[1]), new Vector3(numbers[2], numbers[3]));
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.Error.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// A tap on a widget: NGUI's camera sends OnClick to the object under the finger, here the n-th
    /// (from 1) active object of that name.
    /// </summary>
    static void Click(string name, int n)
    {
        GameObject target = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ElementAtOrDefault(n - 1);
        if (target == null)
        {
            Console.Error.WriteLine("no active object named " + name + (n > 1 ? " number " + n : ""));
            return;
        }
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        UnityHost.Step();
    }

    /// <summary>
    /// A finger (the mouse) pressed at from, moved to to over ten frames or more (at most ten
    /// pixels a frame, so the drag starts where the finger went down), and lifted.
    /// </summary>
    static void Drag(Vector3 from, Vector3 to)
    {
        UnityHost.SetMouse(from, true);
        UnityHost.Step();
        int frames = Mathf.Max(10, Mathf.CeilToInt(Vector3.Distance(from, to) / 10f));
        for (int i = 1; i <= frames; i++)
        {
            UnityHost.SetMouse(Vector3.Lerp(from, to, i / (float)frames), true);
            UnityHost.Step();
        }
        UnityHost.SetMouse(to, false);
        UnityHost.Step();
    }

    /// <summary>
    /// The stand-in renderer's output: the visible panels, labels and sprites.
    /// </summary>
    public static string Screen()
    {
        var text = new System.Text.StringBuilder();
        text.AppendLine("scene " + Application.loadedLevelName);
        foreach (UIPanel panel in UnityEngine.Object.FindObjectsOfType<UIPanel>().Where(p => p.enabled))
        {
            text.AppendLine("panel " + panel.name + " alpha " + panel.alpha.ToString("0.##", CultureInfo.InvariantCulture));
        }
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>().Where(l => l.enabled))
        {
            text.AppendLine("label " + label.name + ": " + label.text);
        }
        foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>().Where(s => s.enabled))
        {
            text.AppendLine("sprite " + sprite.name + ": " + sprite.spriteName);
        }
        return text.ToString();
    }
}
