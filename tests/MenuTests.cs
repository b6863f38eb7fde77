// Job 1: the menu lists the unlocked levels, a level button loads its level, clearing the data resets the progress,
// the list springs back when dragged past its ends.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Listed reads the text of each child under LevelSelect's LevelParent in child order, giving
    /// the labels the menu shows.
    /// </summary>
    static string[] Listed()
    {
        var list = Build.Find<LevelSelect>("LevelSelect").LevelParent;
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponentInChildren<TMP_Text>().text).ToArray();
    }

    /// <summary>
    /// MaxLevel is written after a first load, and a second load builds the list from the new
    /// value. One frame lets the list fill.
    /// </summary>
    static void Menu(int maxLevel)
    {
        Load("Menu");
        DataSave.DataSaveCenter.MaxLevel = maxLevel;
        Load("Menu");
        Frames(1);
    }

    [Fact]
    public void MenuListsTheUnlockedLevelsAndALevelButtonLoadsIt()
    {
        Menu(3);
        // MaxLevel 3 gives three level buttons followed by one trailing placeholder entry.
        Assert.Equal(new[] { "LEVEL_1", "LEVEL_2", "LEVEL_3", "过关解锁下一关" }, Listed());
        Host.Click("LEVEL_3");
        Assert.Equal("Level_3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClearingTheDataLocksTheLevelsAgain()
    {
        Menu(5);
        // Clearing sets MaxLevel back to 1, which leaves one level button and the placeholder.
        Host.Click("清除数据");
        Frames(1);
        Assert.Equal(1, DataSave.DataSaveCenter.MaxLevel);
        Assert.Equal(new[] { "LEVEL_1", "过关解锁下一关" }, Listed());
    }

    [Fact]
    public void TheLevelListStaysWhileHeldAndSpringsBackPastEitherEnd()
    {
        Menu(1);
        var list = (RectTransform)Build.Find<LevelSelect>("LevelSelect").LevelParent;
        // While dragged 2000 to the right, the list sits at exactly 2000. Twenty frames later it
        // has sprung back to 0.
        Host.Drag(2000);
        Assert.Equal(2000, list.anchoredPosition.x);
        Frames(20);
        Assert.Equal(0, list.anchoredPosition.x, 1);
        // Dragged 9000 to the left, the list settles between -960 and -320 within 20 frames.
        Host.Drag(-9000);
        Frames(20);
        Assert.InRange(list.anchoredPosition.x, 3 * -320f, -320f);
    }
}
