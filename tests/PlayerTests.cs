// Jobs 2, 7 and 13: Daifu walks, jumps and dashes; he dies at zero health; the cheat menu switches his modes.
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    static float X => Player.transform.position.x;

    [Fact]
    public void HoldingRightWalksDaifuRight()
    {
        Load("Level_1");
        Frames(10);
        // Fifty frames of holding right must carry him past x 5.
        Host.Hold("Horizontal", 1);
        Frames(50);
        Assert.True(X > 5, $"x = {X}");
    }

    [Fact]
    public void JumpLeavesTheGroundAndLandsAgain()
    {
        Load("Level_1");
        Frames(10);
        // Six frames of holding jump lift him above 0.5 and off the ground. After release, 40
        // frames bring him back down to y 0 with isjump reset to 0.
        Host.Hold("Jump");
        Frames(6);
        Assert.True(Player.transform.position.y > 0.5f && !Player.isground);
        Host.Release("Jump");
        Frames(40);
        Assert.True(Player.isground && Player.isjump == 0);
        Assert.Equal(0, Player.transform.position.y, 1);
    }

    [Fact]
    public void ARecoilShotJustAfterTakeOffIsNotCutShortAsALanding()
    {
        Load("Level_1");
        Frames(10);
        // The aim is lowered before the jump. The shot fired one frame after take-off must leave
        // him rising with isjump still 1, not reset as if he had landed.
        Aim(-50);
        Host.Hold("Jump");
        Frames(1);
        Host.Hold("Fire");
        Frames(1);
        Host.Release("Jump");
        Frames(2);
        Assert.True(Player.Myrigidbody2d.velocity.y > 0 && Player.isjump == 1);
    }

    [Fact]
    public void ADashMovesFurtherThanWalking()
    {
        Load("Level_1");
        Frames(10);
        // The walk is measured over frames 30 to 50 of holding right, skipping the first 30. The
        // release and 5 frames let him stop before the dash is measured.
        Host.Hold("Horizontal", 1);
        Frames(30);
        var x = X;
        Frames(20);
        var walked = X - x;
        Host.Release("Horizontal");
        Frames(5);
        x = X;
        // One dash tap must cover more than that 20-frame walk within 19 frames, and more than 5
        // units.
        Host.Tap("Rush");
        Frames(19);
        Assert.True(X - x > walked && X - x > 5, $"dash {X - x}, walk {walked}");
    }

    [Fact]
    public void AtZeroHealthDaifuDiesAndTheDieScreenShowsTwoSecondsLater()
    {
        Load("Level_1");
        Frames(10);
        // 600 damage kills at once, so control is lost and the Die state plays right away. The die
        // screen is still hidden after 95 frames and shown by 105, which brackets its delay.
        Player.myhealth.Dodelta(-600);
        Assert.False(Player.CanControl);
        Assert.Equal("Die", Player.Myanimator.CurrentState());
        Frames(95);
        Assert.False(Center.DieUI.activeSelf);
        Frames(10);
        Assert.True(Center.DieUI.activeSelf);
    }

    [Fact]
    public void CheatMenuTurnsOnInfiniteAmmoGodModeInfiniteSunAndTheRpg()
    {
        Load("Level_1");
        Frames(2);
        Host.Click("无限子弹");
        Host.Click("上帝模式");
        Host.Click("无限阳光");
        Host.Click("武器类型");
        // Each cheat button is clicked once. The weapon button must select weapon 2, whose gun
        // fires RPG ammo.
        Assert.True(Player.HandGun.GetIsInfinityAmmo());
        Assert.True(Player.myhealth.God);
        Assert.True(Center.GetIsInfinitySun());
        Assert.Equal(2, Player.WeaponID);
        Assert.Equal(BulletType.RPG, Player.HandGun.GetAmmoType());
    }
}
