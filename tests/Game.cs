using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in holds static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a new player and an empty engine, and opens the game as the start does.
/// </summary>
public static class Game
{
    public static void reset()
    {
        Host.Reset();
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".json");
        PlayerPrefs.DeleteAll();
        newInstance<GameManager>();
        newInstance<Engine.EventsMgr>();
        MainMenuView.m_isFirst = true;
        AndroidJavaObject.adsReady = true;
        AppConst.m_isTest = false;
        UnityEngine.Random.InitState(1);
    }

    // Drops a shared instance, so that the next use makes it anew.
    public static void newInstance<T>() where T : new()
    {
        typeof(Util.Singleton<T>).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // The start's loading scene, run to the main menu.
    public static MainMenuView menu()
    {
        reset();
        Scenes.start();
        Host.Run(6);
        return MainMenuView.m_this;
    }

    // A level started from the menu, with its first ball loaded.
    public static MainGameView play()
    {
        MainMenuView menu = Game.menu();
        menu.clickStartMissGame();
        Host.Run(1);
        return menu.m_MainGameView;
    }

    // A typed command of the start.
    public static void cmd(string line)
    {
        Assert.Null(Program.run(line.Split(' ')));
    }

    // The music playing, or null.
    public static string music()
    {
        AudioSource bgm = Host.Find<AudioSource>().Find(a => a.loop);
        return bgm != null && bgm.isPlaying ? bgm.clip.name : null;
    }

    // What the Android side printed while the action ran.
    public static string android(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
