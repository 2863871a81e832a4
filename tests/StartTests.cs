using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FreeRideFromTheMenuMovesTheTrain()
    {
        Play.Launch();
        Play.Do("click Menu/DailyReward/Close", "click Menu/Mode/FreeRide", "click Menu/Line/Line 1", "click Menu/SelectTrain/Trains/Train 1/Go");
        Assert.Equal("Game", Engine.ActiveScene);
        float start = MainController.Instance.player.transform.position.z;
        Play.Do("slide UI/Controls/Arcade/Speed 0.5", "run 3");
        Assert.True(MainController.Instance.player.transform.position.z > start + 50f);
        Assert.Contains("km/h", Play.Do("show"));
        Assert.Empty(Engine.Exceptions);
    }
}
