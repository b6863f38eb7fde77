// Job 6: each zombie kind reaches Daifu its own way and hurts him (a hit takes 100 × 1.1);
// then the limbs' rules: head or body lost kills, a leg lost makes it crawl, an arm lost leaves it standing.
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieTests : GameTest
{
    // frames until Daifu's health first drops, or -1
    static int FirstHit(int frames)
    {
        // Health is checked after each frame. The index returned is the frame on which it first
        // falls below the starting 500, so 0 means the very first frame.
        for (int i = 0; i < frames; i++)
        {
            Frames(1);
            if (Health < 500)
            {
                return i;
            }
        }
        return -1;
    }

    [Fact]
    public void ANormalZombieWalksUpAndBites()
    {
        var z = Only("普通僵尸", 6);
        Assert.InRange(FirstHit(200), 0, 200);
        // One bite takes 110, which is 100 × 1.1, leaving 390. The zombie has stopped between x 2
        // and 2.5.
        Assert.Equal(390, Health);
        Assert.InRange(z.transform.position.x, 2, 2.5f);
    }

    [Fact]
    public void APoleZombieHitsFromSevenUnitsAway()
    {
        var z = Only("撑杆僵尸", 9);
        Assert.InRange(FirstHit(150), 0, 150);
        Assert.Equal(390, Health);
        // The pole zombie's first hit lands while it is still beyond x 6.5.
        Assert.True(z.transform.position.x > 6.5f);
    }

    [Fact]
    public void AStickZombieHitsWithTheStickBesidesTheBite()
    {
        Only("棍子僵尸", 4);
        FirstHit(100);
        Frames(5);
        // Two hits of 110, the stick and the bite, leave 280 within five frames of the first.
        Assert.Equal(280, Health);
    }

    [Fact]
    public void ABalloonZombieFliesDownToDaifuAndBites()
    {
        var z = Only("气球僵尸", 6);
        // The balloon zombie starts above y 10 and must be below 3 by the time it bites.
        Assert.True(z.transform.position.y > 10);
        Assert.InRange(FirstHit(300), 0, 300);
        Assert.Equal(390, Health);
        Assert.True(z.transform.position.y < 3);
    }

    [Fact]
    public void ADiggerComesUpUnderDaifuAndHits()
    {
        var z = Only("挖掘僵尸", 8);
        Assert.InRange(FirstHit(200), 0, 200);
        Assert.Equal(390, Health);
        // The digger ends within half a unit of x 0.
        Assert.InRange(z.transform.position.x, -0.5f, 0.5f);
    }

    [Fact]
    public void ANewspaperZombieLeapsAtDaifuWhenItsPaperIsTorn()
    {
        var z = Only("报纸僵尸", 8);
        Frames(10);
        var paper = z.AllBodies.First(b => b.name == "报纸");
        // Tearing the paper switches the zombie to Angry at once, and the first hit comes no
        // sooner than 40 frames after that.
        paper.GetHealth.Dodelta(-100, Vector2.left, paper.transform.position);
        Assert.Equal("Angry", z.GetAnimator().CurrentState());
        Assert.InRange(FirstHit(100), 40, 100);
        Assert.Equal(390, Health);
    }

    [Fact]
    public void TheRedEyeGiantStompsDaifuAtItsFeet()
    {
        Only("红眼巨人", 3);
        Assert.InRange(FirstHit(80), 0, 80);
        Assert.Equal(390, Health);
        // Starting 3 units away, the giant's hit within 80 frames must come from its FootAttack
        // state.
        Assert.Equal("FootAttack", Zombie("红眼巨人").GetComponent<RedEyeGiant>().MyAnimancer.CurrentState.Name);
    }

    [Fact]
    public void TheRedEyeGiantsChargeStopsAtAWall()
    {
        var giant = Only("红眼巨人", 15).GetComponent<RedEyeGiant>();
        // A 1 by 12 box on layer 3 at x 10 stands between the giant at 15 and Daifu. The loop
        // waits up to 1000 frames for the charge, and 30 more frames must leave the giant right of
        // x 11.
        var wall = new GameObject("墙");
        wall.layer = 3;
        wall.transform.position = new Vector3(10, 5, 0);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 12);
        for (int i = 0; i < 1000 && giant.MyAnimancer.CurrentState?.Name != "RushAttacking"; i++)
        {
            Frames(1);
        }
        Frames(30);
        Assert.True(giant.transform.position.x > 11, $"x = {giant.transform.position.x}");
    }

    /// <summary>
    /// Break waits one frame, deals 200 damage to the named limb with a rightward push at the
    /// limb's position, and returns the limb.
    /// </summary>
    static limbs Break(Zombie z, string part)
    {
        Frames(1);
        var limb = z.AllBodies.First(b => b.name == part);
        limb.GetHealth.Dodelta(-200, Vector2.right, limb.transform.position);
        return limb;
    }

    [Theory]
    [InlineData("头")]
    [InlineData("身体")]
    public void LosingTheHeadOrTheBodyKillsTheZombieAndDropsEveryLimb(string part)
    {
        var z = Only("普通僵尸", 8);
        // Losing the head or the body kills the zombie and detaches every limb, so each is left
        // with no parent.
        Break(z, part);
        Assert.True(z.isDie);
        Assert.All(z.AllBodies, b => Assert.Null(b.transform.parent));
    }

    [Fact]
    public void AZombieWithALimbWithoutSkinStillDies()
    {
        var z = Only("普通僵尸", 8);
        // With one arm's Skin cleared, the death path must still kill the zombie and detach every
        // limb.
        z.AllBodies.First(b => b.name == "手臂1").Skin = null;
        Break(z, "头");
        Assert.True(z.isDie);
        Assert.All(z.AllBodies, b => Assert.Null(b.transform.parent));
    }

    [Theory]
    [InlineData("普通僵尸", 8)]
    [InlineData("撑杆僵尸", 20)]
    public void LosingALegMakesTheZombieCrawl(string name, float x)
    {
        var z = Only(name, x);
        // For both zombie kinds a broken leg leaves the zombie alive but crawling: 30 frames later
        // it is in lieWalk with WalkSpeed 0.7.
        Break(z, "腿1");
        Frames(30);
        Assert.False(z.isDie);
        Assert.Equal("lieWalk", z.GetAnimator().CurrentState());
        Assert.Equal(0.7f, z.WalkSpeed);
    }

    [Fact]
    public void LosingAnArmLeavesTheZombieWalking()
    {
        var z = Only("普通僵尸", 8);
        // The broken arm is marked broken and detached, while the zombie stays alive in its Walk
        // state.
        var arm = Break(z, "手臂1");
        Frames(30);
        Assert.True(arm.IsBreak && arm.transform.parent == null);
        Assert.False(z.isDie);
        Assert.Equal("Walk", z.GetAnimator().CurrentState());
    }
}
