using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TestBase : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter Out = new StringWriter();

    protected TestBase()
    {
        Console.SetOut(Out);
        Host.Wipe();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1234);
        Scenes.RegisterAll();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", Out.ToString());
    }

    protected static JP_GameData Data { get { return MonoSingleton<JP_GameData>.i; } }
    protected static JPIMG_InGame InGame { get { return MonoSingleton<JPIMG_InGame>.i; } }
    protected static JPIMG_UI UI { get { return MonoSingleton<JPIMG_UI>.i; } }
    protected static JPIOB_Box[,] Board { get { return Host.FindAll<JPIMG_Cabinet>().First().boxes; } }
    protected static JPIOB_Icon Icon(int r, int c) { return Board[r, c].icon; }

    protected static void Do(params string[] commands)
    {
        foreach (string c in commands) Assert.True(Game.Do(c), c);
    }

    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>The control of that name among the live ones, shown or not.</summary>
    protected static T Get<T>(string name) where T : dfControl
    {
        return Host.FindAll<T>().First(c => c.name == name);
    }

    protected static bool Shown(string name) { return Game.Controls().Any(c => c.name == name); }

    protected static string Music() { return Playing(MonoSingleton<JPIMG_Audio>.i.GetCurBGM()); }

    protected static string Sound()
    {
        JPIMG_Audio audio = MonoSingleton<JPIMG_Audio>.i;
        return Playing(Host.FindAll<AudioSource>().First(a => a.gameObject == audio.gameObject && a != audio.GetCurBGM()));
    }

    static string Playing(AudioSource a) { return a.isPlaying && a.clip != null ? a.clip.name : "-"; }

    /// <summary>A round of the mode, its tutorial done, from loading Scene_InGame to play after Ready-Go.</summary>
    protected static void StartRound(int mode, Action boosters = null)
    {
        string[] done = { "IsDoneTutorial", "IsDoneTutorialNormal", "IsDoneTutorialHard", "IsDoneTutorialExpert" };
        PlayerPrefs.SetInt(done[mode - 1], 1);
        Data.GameMode = mode;
        if (boosters != null) boosters();
        Load("Scene_InGame");
        Do("wait 4");
        Assert.Equal(JPIMG_InGame.State.Playing, InGame.state);
    }

    /// <summary>Sets the digits of settled tiles: cells as (row, col, digit).</summary>
    protected static void Force(params int[] cells)
    {
        for (int i = 0; i < cells.Length; i += 3) Icon(cells[i], cells[i + 1]).SetNumber(cells[i + 2], JPIOB_Icon.ItemType.Not);
    }

    /// <summary>Waits until every cell holds a settled tile and the cabinet is idle.</summary>
    protected static void Settle()
    {
        JPIMG_Cabinet cabinet = Host.FindAll<JPIMG_Cabinet>().First();
        Until(() => cabinet.IsNormal() && cabinet.boxes.Cast<JPIOB_Box>().All(b => b.icon != null && b.icon.state == JPIOB_Icon.State.Normal), 10);
    }

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    protected static void Until(Func<bool> condition, float seconds)
    {
        for (int n = 0; n < seconds / Host.FrameTime && !condition(); n++) Host.Frame();
        Assert.True(condition());
    }

    protected static void Select(int r1, int c1, int r2, int c2, int r3, int c3)
    {
        Do(string.Format("select {0},{1} {2},{3} {4},{5}", r1, c1, r2, c2, r3, c3));
    }

    /// <summary>Forces 3, 7 and 0 into three settled cells, drags across them and waits for the score.</summary>
    protected static void Make(int r1, int c1, int r2, int c2, int r3, int c3)
    {
        Settle();
        Force(r1, c1, 3, r2, c2, 7, r3, c3, 0);
        Select(r1, c1, r2, c2, r3, c3);
        Do("wait 0.4");
    }
}
