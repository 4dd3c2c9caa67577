// The start: does the host's part of Unity for the Core scene. It creates the GameObject that
// carries CoreScripts.GameManager, then runs frames through the engine stand-in and reads typed
// commands from standard input until it ends:
//   frames N      advance N frames
//   key K         press and release KeyCode K
//   hold K N      hold KeyCode K for N frames
//   click NAME    an NGUI click on the active GameObject named NAME
//   click NAME N  the same on the N-th of them (1 the first, in list order)
//   screen        print the text of every visible UILabel, dialogs and panels first
//   quit          end, leaving the game as Unity does (also at the end of the input)
using System;
using System.Collections.Generic;
using System.Linq;
using CoreScripts;
using UnityEngine;

internal static class Program
{
    private static int Main()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        EngineHost.RunFrame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            switch (words[0])
            {
                case "frames":
                    EngineHost.RunFrames(int.Parse(words[1]));
                    break;
                case "key":
                    Hold(Enum.Parse<KeyCode>(words[1], true), 1);
                    break;
                case "hold":
                    Hold(Enum.Parse<KeyCode>(words[1], true), int.Parse(words[2]));
                    break;
                case "click":
                    var nameWords = words.Skip(1).ToList();
                    if (nameWords.Count < 2 || !int.TryParse(nameWords[^1], out var nth))
                        nth = 1;
                    else
                        nameWords.RemoveAt(nameWords.Count - 1);
                    var name = string.Join(" ", nameWords);
                    var target = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go => go.name == name).ElementAtOrDefault(nth - 1);
                    if (target == null)
                        Console.WriteLine("no active object named " + name + (nth > 1 ? " (" + nth + ")" : ""));
                    else
                    {
                        UICamera.Click(target);
                        EngineHost.RunFrame();
                    }
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    EngineHost.Quit();
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        EngineHost.Quit();
        return 0;
    }

    private static void Hold(KeyCode key, int frames)
    {
        EngineHost.SetKey(key, true);
        EngineHost.RunFrames(frames);
        EngineHost.SetKey(key, false);
        EngineHost.RunFrame();
    }

    private static void PrintScreen()
    {
        var labels = UnityEngine.Object.FindObjectsOfType<UILabel>()
            .Where(label => label.isVisible && !string.IsNullOrEmpty(label.text))
            .OrderBy(label => Rank(label.transform));
        Console.WriteLine("--- screen");
        foreach (var label in labels)
            Console.WriteLine(label.name + ": " + label.text.Replace("\n", " "));
        Console.WriteLine("---");
    }

    /// <summary>
    /// Dialogs first, then panels, then the rest, by the game's view base classes.
    /// </summary>
    private static int Rank(Transform transform)
    {
        for (var t = transform; t != null; t = t.parent)
            foreach (var component in t.GetComponents<MonoBehaviour>())
                for (var type = component.GetType(); type != null; type = type.BaseType)
                {
                    if (type.Name == "UiBaseDialogView")
                        return 0;
                    if (type.Name == "UiBasePanelView")
                        return 1;
                }
        return 2;
    }
}
