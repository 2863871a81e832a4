// Starts the game as a new install would, through the host, and types commands into it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // The statics as a new process has them.
    static readonly Dictionary<FieldInfo, object> statics = new[] { typeof(StaticData), typeof(MenuController) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral)
        .ToDictionary(f => f, f => f.GetValue(null));
    static readonly bool[] bought = StaticData.trains.Select(t => t.bought).ToArray();

    /// <summary>A new start of the program: new statics, the Menu scene; the saved prefs are kept or cleared.</summary>
    public static void Launch(bool keepPrefs = false)
    {
        Engine.Reset();
        if (!keepPrefs)
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "subway-tests", "prefs.json");
            PlayerPrefs.DeleteAll();
        }
        foreach (var field in statics) field.Key.SetValue(null, field.Value);
        for (int i = 0; i < StaticData.trains.Length; i++)
        {
            StaticData.trains[i].bought = bought[i];
            foreach (UpgradeType type in StaticData.trains[i].upgrade_level.Keys.ToList()) StaticData.trains[i].upgrade_level[type] = 0;
        }
        UnityEngine.Random.InitState(7);
        Host.Start();
    }

    /// <summary>A launch over a save that holds these prefs.</summary>
    public static void LaunchSaved(params object[] keyValues)
    {
        Launch();
        for (int i = 0; i < keyValues.Length; i += 2)
        {
            if (keyValues[i + 1] is int) PlayerPrefs.SetInt((string)keyValues[i], (int)keyValues[i + 1]);
            else PlayerPrefs.SetString((string)keyValues[i], (string)keyValues[i + 1]);
        }
        Launch(true);
    }

    public static string Do(params string[] commands)
    {
        string said = string.Concat(commands.Select(Host.Execute));
        Assert.DoesNotContain("cannot be clicked", said);
        Assert.DoesNotContain("no button", said);
        Assert.Equal("", string.Join("\n", Engine.Exceptions));
        return said;
    }

    /// <summary>What the commands print, the game's own console lines (OpenURL, ads) included.</summary>
    public static string Printed(params string[] commands)
    {
        string said = null;
        string printed = Printed(() => said = Do(commands));
        return printed + said;
    }

    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static T Get<T>(string path) where T : Component { return Engine.Find(path).GetComponent<T>(); }
    public static string Text(string path) { return Get<Text>(path).text; }
    public static bool Active(string path) { return Engine.Find(path).activeInHierarchy; }
    public static bool Open(string path) { return Get<Button>(path).interactable; }

    /// <summary>From the menu into a mission (line, mission) or, with mission 0, a free ride.</summary>
    public static void Game(int line, int mission, int train = 1)
    {
        if (Active("Menu/DailyReward")) Do("click Menu/DailyReward/Close");
        if (!Active("Menu/Mode")) Do("click Menu/Line/Back");
        if (mission == 0) Do("click Menu/Mode/FreeRide", "click Menu/Line/Line " + line);
        else
        {
            Do("click Menu/Mode/Missions");
            if (line > 2) Do("click Menu/MissionLines/Next");
            Do("click Menu/MissionLines/Group " + (line + 1) / 2 + "/Line " + line, "click Menu/Level/Missions/Mission " + mission);
        }
        Do("click Menu/SelectTrain/Trains/Train " + train + "/Select", "click Menu/SelectTrain/Trains/Train " + train + "/Go");
        Assert.Equal("Game", Engine.ActiveScene);
        while (Active("UI/Tutorial")) Do("click UI/Tutorial/Next");
    }

    public static MainController Mc { get { return MainController.Instance; } }
    public static float Z { get { return Mc.player.transform.position.z; } }
    /// <summary>How far ahead the minimap puts its station.</summary>
    public static float Minimap { get { return Mc.minmap.station.anchoredPosition.y * Mc.minmap.multipler; } }

    /// <summary>How far ahead the next shown stop sign stands, or null.</summary>
    public static float? Sign()
    {
        return Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => t.name == "StopSign")
            .Select(t => (float?)Mc.player.transform.InverseTransformPoint(t.position).z).Where(z => z > -2f).Min();
    }

    /// <summary>Drives on to the next stop sign and stops by it, or `shortBy` metres before it.</summary>
    public static void StopAtSign(float shortBy = 0f)
    {
        Do("slide UI/Controls/Arcade/Brake 0", "slide UI/Controls/Arcade/Speed 0.6");
        for (int i = 0; i < 20000 && (Sign() == null || Sign() > shortBy + 80f); i++) Engine.Frame();
        Do("slide UI/Controls/Arcade/Speed 0.15");
        for (int i = 0; i < 20000 && Sign() > shortBy + 0.6f; i++) Engine.Frame();
        Do("slide UI/Controls/Arcade/Speed 0", "slide UI/Controls/Arcade/Brake 1", "run 0.5");
    }

    /// <summary>Drives on at the lever's position until the train is past the point.</summary>
    public static void DriveTo(float z, float speed = 0.6f)
    {
        Do("slide UI/Controls/Arcade/Brake 0", "slide UI/Controls/Arcade/Speed " + speed);
        for (int i = 0; i < 50000 && Z < z && Engine.ActiveScene == "Game" && Time.timeScale > 0f; i++) Engine.Frame();
    }
}
