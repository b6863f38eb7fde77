// Jobs 3, 4 and 5: the shotgun, the RPG and the melee swing hurt zombies; kills give sun and combos;
// then the gun's magazine rules and god mode.
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Two held frames give one shot, and TheReloadKeyRefillsAHalfUsedMagazine expects Shots at 1
    /// after it.
    /// </summary>
    static void Shoot()
    {
        Host.Hold("Fire");
        Frames(2);
        Host.Release("Fire");
    }

    [Fact]
    public void AShotgunBlastKillsAZombieInRangeWithShotHits()
    {
        var z = Only("普通僵尸", 4);
        Frames(10);
        Shoot();
        Frames(10);
        // A limb below its max health counts as hit, and the blast must reach two or more.
        var hit = z.AllBodies.Where(b => b.GetHealth.CurrentHealth < b.GetHealth.GetMaxHealth).ToList();
        Assert.True(hit.Count >= 2);
        Assert.All(hit, b => Assert.Equal(HitType.Shoot, b.GetHealth.hittype));
        Assert.True(z.isDie);
    }

    [Fact]
    public void AnRpgBlastHurtsEveryLimbAroundIt()
    {
        var z = Only("普通僵尸", 8);
        var pole = EngineHost.SceneObjects.Select(o => o.GetComponent<Zombie>()).First(o => o != null && o.name == "撑杆僵尸");
        // NoActive is cleared and the pole zombie moved to x 11 so the same blast reaches it too.
        pole.NoActive = false;
        pole.transform.position = new Vector3(11, 0, 0);
        Host.Click("武器类型");
        Shoot();
        Frames(20);
        Assert.True(z.isDie && pole.isDie);
        Assert.All(z.AllBodies.Concat(pole.AllBodies).Where(b => b.gameObject.activeSelf),
            b => Assert.True(b.GetHealth.CurrentHealth <= -2000, b.name));
    }

    [Fact]
    public void AnEmptyMagazineReloadsAndTheReloadRefillsIt()
    {
        Load("Level_1");
        Frames(10);
        Host.Hold("Fire");
        // Fire is held for up to 60 frames. Reloading must start with Shots at 2 and end within 35
        // frames at 0.
        for (int i = 0; i < 60 && !Player.HandGun.Reloading; i++)
        {
            Frames(1);
        }
        Host.Release("Fire");
        Assert.True(Player.HandGun.Reloading);
        Assert.Equal(2, Shots);
        Frames(35);
        Assert.False(Player.HandGun.Reloading);
        Assert.Equal(0, Shots);
    }

    [Fact]
    public void AQuickMeleeSwingHurtsAZombieWithinReach()
    {
        var z = Only("普通僵尸", 3);
        Frames(30);
        Host.Hold("Melee");
        Frames(3);
        Host.Release("Melee");
        Frames(20);
        var hit = z.AllBodies.Where(b => b.GetHealth.CurrentHealth < b.GetHealth.GetMaxHealth).ToList();
        Assert.NotEmpty(hit);
        Assert.All(hit, b => Assert.Equal(HitType.Melee, b.GetHealth.hittype));
    }

    [Fact]
    public void AConeInTheSwingsPathTakesTheSwingOnce()
    {
        var z = Only("路障僵尸", 0.7f);
        Host.Click("上帝模式");
        Aim(50);
        Frames(5);
        Host.Hold("Melee");
        Frames(3);
        Host.Release("Melee");
        Frames(20);
        var cone = z.AllBodies.First(b => b.name == "路障").GetHealth;
        // One swing leaves the cone between 100 and 149 and every other limb whole, so it is taken
        // once.
        Assert.InRange(cone.CurrentHealth, 100, 149);
        Assert.All(z.AllBodies.Where(b => b.name != "路障"), b => Assert.Equal(b.GetHealth.GetMaxHealth, b.GetHealth.CurrentHealth));
    }

    static void KillHead(string zombie)
    {
        var head = EngineHost.SceneObjects.First(o => o.name == zombie).GetComponent<Zombie>().AllBodies[0];
        head.GetHealth.Dodelta(-100, Vector2.right, head.transform.position);
    }

    [Fact]
    public void AKillAddsSunAndCountsTheCombo()
    {
        Load("Level_1");
        Frames(2);
        KillHead("普通僵尸");
        // The three allowed values match the 1 to 3 sun of a kill at MomentKill 0. The combo
        // clears within 30 frames.
        Assert.InRange(Player.AllSun, 21, 23);
        Assert.Equal(1, Center.MomentKill);
        Frames(30);
        Assert.Equal(0, Center.MomentKill);
    }

    [Fact]
    public void ThreeQuickKillsSlowTimeDownForAMoment()
    {
        Load("Level_1");
        Frames(2);
        KillHead("普通僵尸");
        KillHead("撑杆僵尸");
        Assert.Equal(1f, Time.timeScale);
        KillHead("气球僵尸");
        // Only the third kill in the combo drops timeScale to 0.2.
        Assert.Equal(0.2f, Time.timeScale);
        Frames(30);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheReloadKeyRefillsAHalfUsedMagazine()
    {
        Load("Level_1");
        Frames(10);
        Shoot();
        Assert.Equal(1, Shots);
        Host.Tap("Reload");
        Frames(30);
        Assert.Equal(0, Shots);
    }

    [Fact]
    public void InfiniteAmmoNeverEmptiesTheMagazine()
    {
        Load("Level_1");
        Frames(2);
        Host.Click("无限子弹");
        Player.ShootBullet();
        Player.ShootBullet();
        // Two ShootBullet calls in one frame make only one shotgun sound.
        Assert.Single(Lines, l => l == "sound: 霰弹枪");
        Host.Hold("Fire");
        Frames(100);
        Assert.True(Lines.Count(l => l == "sound: 霰弹枪") > 3);
        Assert.DoesNotContain("sound: 霰弹枪换弹", Lines);
        Assert.Equal(0, Shots);
    }

    [Fact]
    public void GodModeKeepsDaifusHealthUnderBites()
    {
        Only("普通僵尸", 3);
        Host.Click("上帝模式");
        Frames(120);
        Assert.True(Zombie("普通僵尸").isAttacking);
        // The zombie is biting, yet health stays at 500.
        Assert.Equal(500, Health);
    }
}
