/*
 * Runs the game's scripts from standard input: Main registers both scenes, sets the ad service
 * instance, builds MainMenu and steps one frame, then passes each line to Do until input ends. Do
 * splits the line into words and dispatches on the first word. The handlers reach objects through
 * GameObject.Find, so only objects active in the hierarchy can be clicked, toggled or touched.
 * Script code runs inside Host.Safely, so an exception is printed and the next line is still read.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: registers the scenes, loads "MainMenu", runs frames and turns the typed
/// commands, one a line, into the player's clicks and the car's touches.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        ConsoliAds.Instance = new ConsoliAds();
        Host.Load("MainMenu");
        // Load only wakes the scripts; this frame runs their Start and first Update before any
        // command is read.
        Host.Frame();
        string line;
        while ((line = Console.ReadLine()) != null) Do(line);
    }

    public static void Do(string line)
    {
        // Runs of spaces collapse, so a blank line gives no words and returns before it is echoed.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Console.WriteLine("> " + line);
        if (words[0] == "click" && words.Length >= 3) Click(words[1], words[2], words.ElementAtOrDefault(3));
        else if (words[0] == "toggle" && words.Length == 2) Toggle(words[1]);
        else if (words[0] == "touch" && words.Length >= 2) Touch(words[1], words.ElementAtOrDefault(2));
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) Host.Wait(seconds);
        else if (words[0] == "show" && words.Length == 1) Show();
        else Console.WriteLine("unknown command: " + line);
    }

    // The player presses a button: the method is called on the object's script, with ARG as an int or
    // as the component of the object named ARG.
    static void Click(string name, string method, string arg)
    {
        var target = GameObject.Find(name);
        MethodInfo m = null;
        // m is assigned inside the lambda, so after the search it holds the public method found on
        // the first script that has one with this name; if several overloads share the name, the
        // first one listed is used.
        var script = target?.GetComponents<MonoBehaviour>().FirstOrDefault(s => (m = s.GetType().GetMethods().FirstOrDefault(x => x.Name == method)) != null);
        if (script == null)
        {
            Console.WriteLine(target == null ? "no active object: " + name : $"no method {method} on {name}");
            return;
        }
        var parameters = m.GetParameters();
        object[] args = null;
        if (parameters.Length == 1)
        {
            var type = parameters[0].ParameterType;
            // An int parameter parses ARG, so "3" gives 3 and a missing or non-numeric ARG gives
            // null; any other type takes the first component of the active object named ARG that
            // is an instance of that type.
            object value = type == typeof(int) ? (int.TryParse(arg, out var number) ? number : null)
                : GameObject.Find(arg ?? "")?.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType);
            if (value == null)
            {
                Console.WriteLine($"{method} takes {type.Name}: no such argument '{arg}'");
                return;
            }
            args = new[] { value };
        }
        Host.Safely(() => m.Invoke(script, args));
    }

    static void Toggle(string name)
    {
        var toggle = GameObject.Find(name)?.GetComponent<Toggle>();
        if (toggle == null) Console.WriteLine("no active toggle: " + name);
        else Console.WriteLine(name + " " + ((toggle.isOn = !toggle.isOn) ? "on" : "off"));
    }

    // The player's car (or the object named OTHER) touches OBJECT: its scripts get the trigger or collision.
    static void Touch(string name, string otherName)
    {
        var target = GameObject.Find(name);
        var other = otherName == null ? GameObject.FindWithTag("Player") : GameObject.Find(otherName);
        var collider = target?.GetComponent<Collider>();
        if (collider == null || other == null) Console.WriteLine($"nothing to touch: {name} {otherName}");
        else if (collider.isTrigger) Host.Send(target, "OnTriggerEnter", other.GetComponent<Collider>());
        else Host.Send(target, "OnCollisionEnter", new Collision { gameObject = other });
    }

    static void Show()
    {
        // Root objects come first, then their active children recursively; prefs print sorted by
        // key.
        foreach (var g in Host.Live().Where(g => g.transform.parent == null && g.activeSelf)) Print(g, 0);
        foreach (var pref in Host.prefs) Console.WriteLine($"pref {pref.Key} = {pref.Value}");
    }

    static void Print(GameObject g, int depth)
    {
        var state = string.Join(", ", g.GetComponents<Component>().Select(c => c.ToString()).Where(s => s != ""));
        Console.WriteLine(new string(' ', 2 * depth) + g.name + (state == "" ? "" : " [" + state + "]"));
        for (int i = 0; i < g.transform.childCount; i++)
            if (g.transform.GetChild(i).gameObject.activeSelf) Print(g.transform.GetChild(i).gameObject, depth + 1);
    }
}
