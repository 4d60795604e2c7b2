using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PriveLio.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a new scene built as the example builds it, with empty PlayerPrefs.</summary>
public abstract class SceneTest
{
    private readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        UncleBill.ApprovesPurchases = false;
        Console.SetOut(log);
        Scene.Build();
    }

    protected string Log { get { return log.ToString(); } }

    protected static string Screen { get { return Engine.Dump(); } }

    protected static void Start(int package = 1, int level = 1)
    {
        Scene.Start(package, level);
        Engine.Run(1f);
    }

    /// <summary>A click, then one second.</summary>
    protected static void Click(string target, string method, string argument = null)
    {
        Assert.Null(Engine.Click(target, method, argument));
        Engine.Run(1f);
    }

    /// <summary>Spends a star on an extra gear.</summary>
    protected static void Help()
    {
        Click("PlayPage", "OnClickHelp");
        Click("ExtraGearPopup", "OnClickDoIt");
    }

    /// <summary>The sprites of the inventory's gears, left to right.</summary>
    protected static string[] Gears()
    {
        return Regex.Matches(Screen, @"GearUI .*\[(\w+)\]").Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>The sprites on the board's axes; empty for an empty axis.</summary>
    protected static string[] Axes()
    {
        return Regex.Matches(Screen, @" _axes \S+( \d+x\d+)?( \[(\w+)\])?\r?\n").Select(m => m.Groups[3].Value).ToArray();
    }

    protected static string Text(string name)
    {
        return Regex.Match(Screen, " " + Regex.Escape(name) + " .*\"(.*)\"").Groups[1].Value;
    }

    protected static int Count(string name)
    {
        return Regex.Matches(Screen, @"(?m)^\s*" + Regex.Escape(name) + " ").Count;
    }

    /// <summary>Places the gears of a level's axes in order, tapping them in the inventory.</summary>
    protected static void Solve(int package, int level)
    {
        foreach (int teeth in LevelManager.Packages[package - 1].Levels[level - 1].Axes)
            Click("GearUI#" + (Array.IndexOf(Gears(), Gears().First(g => g.EndsWith("_" + teeth))) + 1), "OnClick");
    }
}
