// What every test starts from: the example's scenes registered, a fresh save file, printed lines collected.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static engine state (GameCenter.instance, PlayerPrefs, Time.timeScale), so they
/// run one at a time.
/// </summary>
public abstract class GameTest
{
    protected readonly List<string> Lines = new List<string>();

    protected GameTest()
    {
        // Each test gets its own PlayerPrefs file, so saved progress never carries over from
        // another test. Reload reads the new file.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), $"daifu-test-{Guid.NewGuid():N}.txt"));
        PlayerPrefs.Reload();
        Scenes.Register();
        // A fixed seed makes random spawns repeat from run to run.
        UnityEngine.Random.InitState(7);
        // An earlier test may have left time paused or slowed.
        Time.timeScale = 1;
        // Printed lines are kept in Lines for tests that look for log, text or sound output.
        EngineHost.Output = Lines.Add;
    }

    protected static void Load(string scene) => EngineHost.LoadScene(scene);
    protected static void Frames(int n) => Host.Frames(n);
    protected static GameCenter Center => GameCenter.instance;
    protected static Daifu Player => GameCenter.instance.Player;
    protected static Zombie Zombie(string name) => Build.Find<Zombie>(name);

    // Level_N with one zombie left, put at x (the others are hidden by GameCenter as dead ones are)
    protected static Zombie Only(string name, float x)
    {
        Load("Level_1");
        Frames(2);
        Zombie kept = null;
        foreach (var z in EngineHost.SceneObjects.Select(o => o.GetComponent<Zombie>()).Where(z => z != null))
        {
            if (z.name == name)
            {
                kept = z;
                z.transform.position = new Vector3(x, z.transform.position.y, 0);
            }
            else
            {
                z.NoActive = true;
            }
        }
        return kept;
    }

    // a swipe on the right of the screen raises (dy > 0) or lowers Daifu's aim
    protected static void Aim(float dy)
    {
        Host.Hold("StartPos_0", 1300, 500);
        Host.Hold("Swap_0", 0, dy);
        Frames(5);
        Host.Release("Swap_0");
    }

    protected static float Health => Player.myhealth.CurrentHealth;
    protected static int Shots => (int)Build.Get(Player.HandGun, "nowbulletcount");
}
