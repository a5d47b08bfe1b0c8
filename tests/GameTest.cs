using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The engine stand-in is global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new phone for each test (saved data in memory), the game started through the example's scene
/// and driven by the example's typed commands. A test fails on any error the scripts raise.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> printed = new List<string>();
    protected readonly List<string> logs = new List<string>();

    protected GameTest()
    {
        Program.Start(false, null);
        // a new phone is a new process: the purchasing set-up that InAppPurcahse keeps in static fields starts over
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(InAppPurcahse).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Engine.Print = printed.Add;
        Engine.PrintLog = logs.Add;
    }

    /// <summary>Starts the app; a later launch (the tutorial done) unless firstLaunch.</summary>
    protected void Launch(bool firstLaunch = false, bool debug = false)
    {
        if (!firstLaunch && !PlayerPrefs.HasKey("TUTORIAL_FINISH")) PlayerPrefs.SetInt("TUTORIAL_FINISH", 1);
        Engine.AddScene(Scene.Name, () => Scene.Build(debug));
        Engine.LoadScene(Scene.Name);
        Engine.Frame();
    }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    /// <summary>From the title to a run on the stage shown.</summary>
    protected static void StartRun() => Do("press title", "wait 1", "press stageSelect", "wait 0.5");

    /// <summary>A run with a best saved, crashed: the revive offer.</summary>
    protected void CrashIntoTheChance(bool debug = false)
    {
        PlayerPrefs.SetInt("BEST_DISTANCE", 100);
        Launch(debug: debug);
        StartRun();
        Move.Crash();
        Do("wait 1.2");
    }

    /// <summary>A later launch, a run that flies this far and ends: the result.</summary>
    protected void FinishRunAt(float z)
    {
        Launch();
        StartRun();
        FlyTo(z);
        Move.FinishGame();
    }

    /// <summary>The run so far has flown this far.</summary>
    protected static void FlyTo(float z)
    {
        Move.transform.position = new Vector3(0, 20, z);
        Do("wait 0.05");
    }

    protected static GameObject Obj(string name) => Engine.Find(name);
    protected static bool Shown(string name) => Engine.Find(name) != null;
    protected static string Text(string name) => Engine.Find(name).GetComponent<Text>().text;
    protected static MainScript Main => MainScript.Instance;
    protected static MoveCamera Move => MoveCamera.Instance;
    protected static AudioSource SE => SoundManager.Instance.audioSE;

    public void Dispose()
    {
        Engine.Print = Console.WriteLine;
        Engine.PrintLog = Console.Error.WriteLine;
        Assert.Empty(Engine.Errors);
    }
}
