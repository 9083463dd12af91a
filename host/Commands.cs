// The player's hands and eyes: the host reads one command a line from standard input and applies each before a
// frame (see Program).
//   click PATH          a click on the object at PATH: its Button's onClick, its EventTrigger's PointerClick
//   down PATH, up PATH  press, release: PointerDown and PointerEnter, PointerUp and PointerExit
//   type PATH TEXT      the InputField's text becomes TEXT
//   key NAME down|up    that KeyCode held or released
//   screen              each active object that shows a Text, with its path and text, and each active control,
//                       as the command that it takes and its path
// PATH is as GameObject.Find takes it (GameHall/MainUI/PlayerName); where siblings share a name, the second and
// later ones bear #2, #3 ... on that segment (GameHall/FashionUI/Content/FashionItem(Clone)#3), as screen prints
// them. A path that finds nothing, or an unknown command, prints one line and the game goes on.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        KeyCode key;
        if (command == "screen")
        {
            PrintScreen(output);
        }
        else if (command == "key" && words.Length == 3 && Enum.TryParse(words[1], out key) && (words[2] == "down" || words[2] == "up"))
        {
            EngineHost.SetKey(key, words[2] == "down");
        }
        else if (command == "key")
        {
            output.WriteLine("key: give a key name and down or up, as in: key RightArrow down");
        }
        else if ((command == "click" || command == "down" || command == "up" || command == "type") && words.Length > 1)
        {
            GameObject go = words[1].Contains("#") ? EngineHost.ActiveObjects().Find(o => PathOf(o.transform) == words[1]) : EngineHost.Find(words[1]);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (go == null)
            {
                output.WriteLine(command + ": no active object at " + words[1]);
            }
            else if (command == "type" && field != null)
            {
                field.text = words.Length > 2 ? words[2] : "";
            }
            else if (command == "type")
            {
                output.WriteLine("type: no input field at " + words[1]);
            }
            else if (!Send(go, command))
            {
                output.WriteLine(command + ": " + words[1] + " takes no " + command);
            }
        }
        else if (command.Length > 0)
        {
            output.WriteLine("unknown command: " + line.Trim() + " (click, down, up, type, key, screen)");
        }
    }

    private static bool Send(GameObject go, string command)
    {
        switch (command)
        {
            case "click":
                return EngineHost.SendPointerEvent(go, EventTriggerType.PointerClick);
            case "down":
                return EngineHost.SendPointerEvent(go, EventTriggerType.PointerDown) | EngineHost.SendPointerEvent(go, EventTriggerType.PointerEnter);
            default:
                return EngineHost.SendPointerEvent(go, EventTriggerType.PointerUp) | EngineHost.SendPointerEvent(go, EventTriggerType.PointerExit);
        }
    }

    private static void PrintScreen(TextWriter output)
    {
        foreach (GameObject go in EngineHost.ActiveObjects())
        {
            string path = PathOf(go.transform);
            Text text = go.GetComponent<Text>();
            InputField field = go.GetComponent<InputField>();
            if (text != null && text.enabled && text.text.Length > 0)
            {
                output.WriteLine("text  " + path + "  " + text.text.Replace("\n", " "));
            }
            if (field != null && field.enabled)
            {
                output.WriteLine("type  " + path + "  " + field.text);
            }
            if (EngineHost.TakesPointerEvent(go, EventTriggerType.PointerClick))
            {
                output.WriteLine("click " + path);
            }
            if (EngineHost.TakesPointerEvent(go, EventTriggerType.PointerDown) || EngineHost.TakesPointerEvent(go, EventTriggerType.PointerEnter))
            {
                output.WriteLine("down  " + path);
            }
        }
    }

    // The path from the root; a sibling after the first of its name bears its number among them (#2, #3 ...).
    private static string PathOf(Transform t)
    {
        if (t.parent == null)
        {
            return t.name;
        }
        int number = 0;
        foreach (Transform sibling in t.parent)
        {
            number += sibling.name == t.name ? 1 : 0;
            if (sibling == t)
            {
                break;
            }
        }
        return PathOf(t.parent) + "/" + t.name + (number > 1 ? "#" + number : "");
    }
}
