// Job 14: the endless run spawns zombies and ground ahead, recycles what falls far behind, and a death records the distance.
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests : GameTest
{
    /// <summary>
    /// Run loads the endless scene and turns on god mode so damage cannot cut the walk short. It
    /// then holds right for the given frames, lets go and returns the scene's Infinit_Mode instance
    /// so the caller can inspect what it spawned.
    /// </summary>
    static Infinit_Mode Run(int frames)
    {
        Load("Infinit_Mode");
        Frames(10);
        Host.Click("上帝模式");
        Host.Hold("Horizontal", 1);
        Frames(frames);
        Host.Release("Horizontal");
        return Center.Infinit_Mode_Instance;
    }

    [Fact]
    public void WalkingSpawnsZombiesAndGroundAheadAndRecyclesZombiesLeftBehind()
    {
        var run = Run(500);
        var x = Player.transform.position.x;
        Assert.True(x > 100, $"x = {x}");
        // At least one spawned zombie must stand more than 10 units ahead of Daifu, so spawning
        // keeps running in front of him during the walk.
        Assert.Contains(run.AllSpawnZombie, z => z.transform.position.x > x + 10);
        var maps = EngineHost.SceneObjects.Where(o => o.name.StartsWith("草坪_") && o.activeSelf).ToList();
        // Ground pieces are picked out by their name prefix among the active scene objects. Two or
        // more must be live, and the furthest must lie over 200 units ahead.
        Assert.True(maps.Count >= 2 && maps.Max(m => m.transform.position.x) > x + 200);
        // A recycled zombie shows as inactive and parented under Center.recovery, the same state
        // GameCenterTests checks for any pooled object.
        Assert.Contains(EngineHost.SceneObjects, o => o.GetComponent<Zombie>() && !o.activeSelf && o.transform.parent == Center.recovery);
    }

    [Fact]
    public void DyingInTheEndlessRunRecordsTheDistance()
    {
        Run(150);
        // Run left god mode on, and this second click turns it off so the 1000 damage can kill.
        Host.Click("上帝模式");
        Player.myhealth.Dodelta(-1000);
        var walked = Infinit_Mode.Walk_Distance_;
        Assert.True(walked > 20);
        // The death must store the walked distance as MaxMiles and print the same number in the
        // score text.
        Assert.Equal(walked, DataSave.DataSaveCenter.MaxMiles);
        Assert.Equal($"最远距离:{walked}M!", Center.Infinit_Mode_Instance.Score.text);
    }

    [Fact]
    public void ARecycledZombieTakesBackNoBreakEffectThatAnotherLimbNowUses()
    {
        Load("Infinit_Mode");
        Frames(10);
        var first = Center.GetObject("普通僵尸_1", new Vector3(5, -6, 0)).GetComponent<Zombie>();
        var second = Center.GetObject("普通僵尸_1", new Vector3(8, -6, 0)).GetComponent<Zombie>();
        first.Init();
        second.Init();
        Frames(1);
        // Breaking the first zombie's limb 3 gives it a break effect, and BodyRecovery then
        // returns the zombie, letting that effect go back to the pool.
        first.AllBodies[3].GetHealth.Dodelta(-100);
        first.BodyRecovery();
        Frames(2);
        var arm = second.AllBodies[3];
        arm.GetHealth.Dodelta(-100);
        // Once the first zombie's effect is pooled, the effect the second arm gets may be that
        // same object, and the last entry of Allfx records it.
        var fx = arm.Allfx.Last();
        // Recycling the first zombie again must not take back an effect it handed over: fx must
        // stay active and parented to the second arm.
        first.Init();
        first.BodyRecovery();
        Frames(2);
        Assert.True(fx.activeSelf);
        Assert.Same(arm.transform, fx.transform.parent);
    }
}
