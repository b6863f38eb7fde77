/*
 * Checks that DataSaveCenter keeps its values in PlayerPrefs. Values read back after
 * PlayerPrefs.Reload are unchanged, including a negative int and a per-level float. MaxLevel and
 * MaxMiles keep the larger value when a smaller one is assigned after it.
 */
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void DataSaveValuesOutliveAReloadOfPlayerPrefs()
    {
        Load("Menu");
        DataSave.DataSaveCenter.AllSun = 321;
        DataSave.DataSaveCenter.GunDamage = -55;
        DataSave.DataSaveCenter.SetLevelMinTime(3, 12.5f);
        // Reload rereads the per-test file that GameTest points PlayerPrefs at, so the values must
        // already have been written through to it.
        PlayerPrefs.Reload();
        Assert.Equal(321, DataSave.DataSaveCenter.AllSun);
        Assert.Equal(-55, DataSave.DataSaveCenter.GunDamage);
        Assert.Equal(12.5f, DataSave.DataSaveCenter.GetLevelMinTime(3));
    }

    [Fact]
    public void MaxLevelAndMaxMilesOnlyGrow()
    {
        Load("Menu");
        DataSave.DataSaveCenter.MaxLevel = 5;
        DataSave.DataSaveCenter.MaxLevel = 3;
        DataSave.DataSaveCenter.MaxMiles = 200;
        DataSave.DataSaveCenter.MaxMiles = 100;
        Assert.Equal(5, DataSave.DataSaveCenter.MaxLevel);
        Assert.Equal(200, DataSave.DataSaveCenter.MaxMiles);
    }
}
