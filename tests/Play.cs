using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game afresh, as a new run of the app (the scripts' statics, the engine, the saved prefs,
/// the store), builds the scenes with the start's own builders and drives it with the start's commands.
/// </summary>
static class Play
{
    // The scripts' statics as a new run of the app has them, read before any scene runs.
    static readonly (FieldInfo field, object value)[] initialStatics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => t.Namespace == null)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, f.GetValue(null))).ToArray();

    public static StringWriter Start(string scene, params (string key, int value)[] prefs)
    {
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        Host.Reset();
        Scenes.Register();
        ConsoliAds.Instance = new ConsoliAds();
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        var output = new StringWriter();
        Console.SetOut(output);
        Host.Load(scene);
        Host.Frame();
        return output;
    }

    // A returning player (consent answered) past the splash, on the main panel.
    public static StringWriter Menu(params (string key, int value)[] prefs)
    {
        var output = Start("MainMenu", prefs.Append(("showConsent", 1)).ToArray());
        Do("click Splash closeSplashScreen", "wait 0.2");
        return output;
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Do(line);
    }

    public static bool Shown(string name) => GameObject.Find(name) != null;

    // Which objects are shown: "Name" shown, "!Name" hidden.
    public static void Expect(params string[] names)
    {
        foreach (var name in names) Assert.True(Shown(name.TrimStart('!')) != name.StartsWith("!"), name);
    }

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
}
