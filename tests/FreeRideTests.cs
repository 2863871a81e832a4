/*
 * Free-ride rules are driven through the UI controls and checked on the screen and the gold purse:
 * a semaphore passed on red costs 30, speeding past a limit sign after its blinks costs 30, and an
 * empty purse ends the ride. Each test launches with saved prefs, starts a mission, moves the
 * levers by text commands and then advances frames until an event starts or ends. StaticData.gold
 * is static, so each test reads it just before the fine it expects.
 */
using System;
using Example;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.DailyReward;
using Xunit;

public class FreeRideTests
{
    /// <summary>
    /// Advances one engine frame at a time until done holds or the frames run out, then asserts it,
    /// so a condition that never comes fails the test instead of hanging it; with the default of
    /// 20000, a condition true from the start runs no frame at all.
    /// </summary>
    static void Until(Func<bool> done, int frames = 20000)
    {
        for (int i = 0; i < frames && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    [Fact]
    public void ASemaphorePassedOnRedIsFined()
    {
        Play.LaunchSaved("gold", 1000);
        Play.Game(1, 0);
        Play.Do("slide UI/Controls/Arcade/Speed 0.3");
        Until(() => Play.Mc.events.semaphore.Active);
        // Releasing the throttle and braking fully for a second brings the train to a stop, and
        // the semaphore panel with its distance in metres is shown while the event is active.
        Play.Do("slide UI/Controls/Arcade/Speed 0", "slide UI/Controls/Arcade/Brake 1", "run 1");
        Assert.True(Play.Active("UI/Semaphore"));
        Assert.EndsWith(" m", Play.Text("UI/Semaphore/Distance"));
        // The signal stands at the end of a station: a stop there first, so that passing it is the only fine.
        Play.StopAtSign();
        Until(() => Play.Get<Image>("UI/Semaphore/Light").color == Color.red, 3000);
        Assert.Contains("UI/Semaphore/Light: red\n", Host.Show());
        // Read only after the stop at the sign, so the difference below is the semaphore fine
        // alone.
        int gold = StaticData.gold;
        Play.Do("slide UI/Controls/Arcade/Brake 0", "slide UI/Controls/Arcade/Speed 1");
        Until(() => !Play.Mc.events.semaphore.Active, 1000);
        Assert.Equal("Semaphore Penalty", Play.Text("UI/Penalty/Type"));
        Assert.Equal(gold - 30, StaticData.gold);
        Assert.Equal(StaticData.gold.ToString(), Play.Text("UI/Money/Label"));
    }

    [Fact]
    public void ASpeedLimitFinesSpeedingAfterItsBlinks()
    {
        Play.LaunchSaved("gold", 1000);
        Play.Game(1, 0);
        Play.Do("slide UI/Controls/Arcade/Speed 0.3");
        Until(() => Play.Mc.events.speed_limit.Active);
        int limit = int.Parse(Play.Text("UI/SpeedLimit/Sign/Limit"));
        Assert.Contains(limit, new[] { 40, 50, 60 });
        // The sign blinks: it is hidden half a second after the brake and shown again one second
        // later, and the eight seconds that follow let the blinking end before the train speeds
        // up.
        Play.Do("slide UI/Controls/Arcade/Speed 0", "slide UI/Controls/Arcade/Brake 1", "run 0.5");
        Assert.False(Play.Active("UI/SpeedLimit/Sign"));
        Play.Do("run 1");
        Assert.True(Play.Active("UI/SpeedLimit/Sign"));
        Play.Do("run 8");
        int gold = StaticData.gold;
        Play.Do("slide UI/Controls/Arcade/Brake 0", "slide UI/Controls/Arcade/Speed 1");
        // The event must end within 500 frames, with the train then over the limit and exactly one
        // 30-coin fine taken.
        Until(() => !Play.Mc.events.speed_limit.Active, 500);
        Assert.True(Play.Mc.kmh > limit);
        Assert.Equal("Speed Penalty", Play.Text("UI/Penalty/Type"));
        Assert.Equal(gold - 30, StaticData.gold);
        Assert.False(Play.Mc.events.speed_limit.Active);
    }

    [Fact]
    public void NoCoinsLeftLosesTheFreeRide()
    {
        Play.Launch();
        // The daily reward is marked as claimed today before the purse is set to 30 and the game
        // is launched again, so the 30 coins are the whole purse.
        DailyRewardScript.lastDailyReward = DateTime.Today;
        DailyRewardScript.isDailyRewardClaimed = true;
        PlayerPrefs.SetInt("gold", 30);
        Play.Launch(true);
        Play.Game(1, 0);
        // By 760 m at 0.3 throttle, the 30 coins, one fine in the tests above, must be spent.
        Play.DriveTo(760f, 0.3f);
        Assert.Equal(0, StaticData.gold);
        // The lose screen is expected about a second after the purse reaches zero.
        Play.Do("run 1.1");
        Assert.True(Play.Active("UI/Lose"));
        Assert.Equal("OUT OF COINS", Play.Text("UI/Lose/Text"));
    }
}
