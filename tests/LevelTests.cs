// Jobs 10, 11 and 12: the spring hooks Daifu, the exit completes the level, pause stops time; passing the spring
// moves the camera's target into the next room.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// WalkFrom loads a level, puts Daifu at x on the ground line and lets ten frames settle. It
    /// then holds right for the given frames and lets go.
    /// </summary>
    static void WalkFrom(string level, float x, int frames)
    {
        Load(level);
        Frames(2);
        Player.transform.position = new Vector3(x, 0, 0);
        Frames(10);
        Host.Hold("Horizontal", 1);
        Frames(frames);
        Host.Release("Horizontal");
    }

    [Fact]
    public void DaifuHooksOnTheSpringAndJumpLetsGo()
    {
        // Starting at 134, 40 frames of walking bring Daifu to the spring. After 20 more frames he
        // must hang there above y 1.5 with a static body.
        WalkFrom("Level_1", 134, 40);
        Frames(20);
        Assert.Equal(RigidbodyType2D.Static, Player.Myrigidbody2d.bodyType);
        Assert.True(Player.transform.position.y > 1.5f, $"y = {Player.transform.position.y}");
        // A jump tap alone makes the body dynamic again, and 40 frames later he is back on the
        // ground at y 0 to one decimal.
        Host.Tap("Jump");
        Assert.Equal(RigidbodyType2D.Dynamic, Player.Myrigidbody2d.bodyType);
        Frames(40);
        Assert.True(Player.isground);
        Assert.Equal(0, Player.transform.position.y, 1);
    }

    [Fact]
    public void PassingTheSpringLogsTheRoomTransition()
    {
        WalkFrom("Level_1", 130, 5);
        // Stopping short at 130 logs nothing. A fresh load from 146 must then log exactly the
        // start and the finish line for room 1 from room 0, in that order.
        Assert.DoesNotContain(Lines, l => l.Contains("Room Transition"));
        WalkFrom("Level_1", 146, 5);
        Assert.Equal(new[] { "log: Started Room Transition - Current Room:1 - Previous Room:0", "log: Finished Room Transition - Current Room:1 - Previous Room:0" },
            Lines.Where(l => l.Contains("Room Transition")));
    }

    [Fact]
    public void TheExitSavesLevelComboAndTimeAndNextLevelLoadsTheNext()
    {
        Load("Level_1");
        Frames(2);
        // Killing the single normal zombie through its head gives a combo of 1, which is later
        // saved for level 1.
        var head = Zombie("普通僵尸").AllBodies[0];
        head.GetHealth.Dodelta(-100, Vector2.right, head.transform.position);
        // From x 154, holding right reaches the exit within 80 frames. Completing the level saves
        // MaxLevel as 2 and a best time between 0.5 and 1.7 seconds.
        Player.transform.position = new Vector3(154, 0, 0);
        Host.Hold("Horizontal", 1);
        Frames(80);
        Assert.True(Center.GamePass && Center.GameCompleteUI.activeSelf);
        Assert.Equal(2, DataSave.DataSaveCenter.MaxLevel);
        Assert.Equal(1, DataSave.DataSaveCenter.GetLevelMaxCombo(1));
        Assert.InRange(DataSave.DataSaveCenter.GetLevelMinTime(1), 0.5f, 1.7f);
        // The 下一关 button on the complete screen then loads Level_2.
        Host.Click("下一关");
        Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NextLevelAfterTheLastLevelGoesToTheMenu()
    {
        // Level_12 is walked to its exit the same way, and the same button leads to Menu.
        WalkFrom("Level_12", 154, 80);
        Assert.True(Center.GamePass);
        Host.Click("下一关");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseStopsTimeAndContinueResumesIt()
    {
        Load("Level_1");
        Frames(2);
        // Pausing sets timeScale to 0 and shows the pause UI. While paused, 20 frames of holding
        // right must leave x at 0 to three places.
        Host.Tap("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Center.UI_Pause_Prefab.activeSelf);
        Host.Hold("Horizontal", 1);
        Frames(20);
        Assert.Equal(0f, Player.transform.position.x, 3);
        // 继续 sets timeScale back to 1 and hides the UI, and the right key that is still held then
        // moves Daifu past x 1.
        Host.Click("继续");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Center.UI_Pause_Prefab.activeSelf);
        Frames(20);
        Assert.True(Player.transform.position.x > 1);
        // Holding fire drops timeScale to 0.9 for a short while, and ten frames later it is back
        // at 1.
        Host.Hold("Fire");
        Frames(2);
        Assert.Equal(0.9f, Time.timeScale);
        Frames(10);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AfterARestartPausePausesTheNewRun()
    {
        Load("Level_1");
        Frames(2);
        // The Pause action of the input from before the restart is kept so it can be pressed after
        // GameRestart.
        var oldPause = Player.MyPlayerInput.Daifu.Pause;
        Center.GameRestart();
        Frames(2);
        // the key reaches every action still enabled, as a device does
        oldPause.Press(Vector2.one);
        // After the old run's action has been pressed too, one tap must still leave the new run
        // paused, with timeScale 0 and the pause UI shown.
        Host.Tap("Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Center.UI_Pause_Prefab.activeSelf);
    }
}
