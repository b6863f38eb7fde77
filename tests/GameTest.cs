// What every test starts from: the example's scenes registered, a fresh save file, printed lines collected.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected readonly List<string> Lines = new List<string>();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), $"daifu-test-{Guid.NewGuid():N}.txt"));
        PlayerPrefs.Reload();
        Scenes.Register();
        UnityEngine.Random.InitState(7);
        Time.timeScale = 1;
        EngineHost.Output = Lines.Add;
    }

    protected static void Load(string scene) => EngineHost.LoadScene(scene);
    protected static void Frames(int n) => Host.Frames(n);
    protected static GameCenter Center => GameCenter.instance;
    protected static Daifu Player => GameCenter.instance.Player;
    protected static Zombie Zombie(string name) => Build.Find<Zombie>(name);
}
