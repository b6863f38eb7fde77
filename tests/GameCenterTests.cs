// GameCenter's rules: the object pool and the timed actions.
using UnityEngine;
using Xunit;

public class GameCenterTests : GameTest
{
    [Fact]
    public void APutBackObjectIsReusedOnceItsDelayHasPassed()
    {
        Load("Level_1");
        Frames(2);
        var spark = Center.GetObject("Spark", Vector3.zero);
        Center.PutObject(spark, 0.1f);
        // With a 0.1 second delay the object is still live two frames later, and GetObject
        // meanwhile hands out a different object.
        Frames(2);
        Assert.True(spark.activeSelf);
        Assert.NotSame(spark, Center.GetObject("Spark", Vector3.zero));
        // After five more frames the delay has passed, so the object is inactive and under
        // recovery. The next GetObject returns it, active and moved to the asked position.
        Frames(5);
        Assert.False(spark.activeSelf);
        Assert.Same(Center.recovery, spark.transform.parent);
        var again = Center.GetObject("Spark", new Vector3(3, 4, 0));
        Assert.Same(spark, again);
        Assert.True(again.activeSelf);
        Assert.Equal(new Vector3(3, 4, 0), again.transform.position);
    }

    [Fact]
    public void ATimedActionRunsEachFrameForItsTimeThenItsEndOnce()
    {
        Load("Level_1");
        Frames(2);
        int runs = 0, ends = 0;
        // The action runs once a frame while its 0.1 second lasts, three runs in three frames, and
        // the end callback fires exactly once. The 4 to 6 range leaves room for frame timing.
        Center.AddUpdateFunction(0.1f, () => runs++, () => ends++);
        Frames(3);
        Assert.Equal(3, runs);
        Assert.Equal(0, ends);
        Frames(10);
        Assert.InRange(runs, 4, 6);
        Assert.Equal(1, ends);
    }
}
