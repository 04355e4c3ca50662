/*
 * Base fixture for every test class. Each constructor points PlayerPrefs at a file in a
 * per-process temp folder, resets the engine and the static flags the game keeps across scenes,
 * and leaves loading a scene to the subclass. The helpers find objects by name, advance engine
 * time and run host commands. Dispose fails any test after which the engine has recorded errors.
 * Because the fixture changes process-wide state, tests must not run in parallel.
 */
using System;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game afresh for each test: an empty world, empty PlayerPrefs, a scene loaded.</summary>
public abstract class GameTest : IDisposable
{
    static readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static GameTest() => Scenes.Register();

    protected GameTest()
    {
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(dir, "PlayerPrefs.txt"));
        // Relative paths, such as screenshot files, then resolve inside the temp folder.
        Directory.SetCurrentDirectory(dir);
        Engine.Reset();
        PlayerPrefs.Reload();
        // PlayerPrefs is reloaded from the new file and then emptied, so no keys leak from an
        // earlier test.
        PlayerPrefs.DeleteAll();
        MainMenuController.selectionshow = false;
        MainMenuController.ShowRateUs = true;
        Working.isWorking = false;
        DropPosition.isDropPosition = false;
    }

    protected void Load(int scene)
    {
        Engine.LoadSceneNow(scene);
        // The engine is stepped once after loading, so the scene's objects exist before a test
        // looks them up.
        Engine.Step();
    }

    protected static GameObject Go(string name) => Commands.Find(name);
    protected static T Get<T>(string name) => Go(name).GetComponent<T>();
    protected static void Wait(float seconds) => Engine.Run(seconds);

    /// <summary>Runs host commands and returns what they print.</summary>
    protected static string Host(params string[] commands)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        // Console output is captured, and the original writer is restored even if a command
        // throws.
        try { foreach (var c in commands) Commands.Execute(c); }
        finally { Console.SetOut(old); }
        return sw.ToString();
    }

    public void Dispose() => Assert.Empty(Engine.Errors);
}
