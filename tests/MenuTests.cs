/*
 * These xUnit tests drive the menu scene through the Play helper and check what it leaves behind.
 * Each test starts from Play.Launch or Play.LaunchSaved, which seeds PlayerPrefs from alternating
 * key and value arguments. It then clicks UI objects by path, advances time with "run", or enters
 * a game with Play.Game(line, level). Assertions read active panels, texts, StaticData fields and
 * the saved prefs. Tests that change static switches such as Debug.isDebugBuild or
 * HZIncentivizedAd.WatchToEnd set them back in a finally block, so later tests start from the
 * usual values.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VALRABEX.Plugins.DailyReward;
using VALRABEX.Plugins.RewardSpin;
using Xunit;

public class MenuTests
{
    [Fact]
    public void FirstLaunchSavesTheDefaultsAndALaterOneReadsTheSaveBack()
    {
        Play.Launch();
        Assert.True(Play.Active("Menu/Mode"));
        // The -1 default makes this fail if the key was never written, so it checks that the first
        // launch saved gold, not only that gold is zero.
        Assert.Equal(0, PlayerPrefs.GetInt("gold", -1));
        Assert.Equal("0,0,0,True", PlayerPrefs.GetString("Train0"));

        // As the asserts show, a train string holds upgrade levels and then the bought flag; the
        // second field is Brakes, so "1,2,3,True" gives Brakes level 2.
        Play.LaunchSaved("gold", 500, "line", 2, "usLevel", 4, "Train1", "1,2,3,True");
        Assert.Equal("500", Play.Text("Menu/Gold"));
        Assert.Equal(2, StaticData.LastLine);
        Assert.Equal(4, StaticData.LastUsLevel);
        Assert.True(StaticData.trains[1].bought);
        Assert.Equal(2, StaticData.Upgrades[1][UpgradeType.Brakes].level);
    }

    [Fact]
    public void TheMenuOpensThePanelThatTheGameLeftFor()
    {
        // Play.Game(1, 0) is a free ride, since free ride leaves CurrentLevel at 0; returning to
        // the menu from it opens the line list instead of the mode screen.
        Play.Launch();
        Play.Game(1, 0);
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Menu");
        Assert.True(Play.Active("Menu/Line"));
        Assert.False(Play.Active("Menu/Mode"));

        Play.Do("click Menu/Line/Back");
        // A mission game (level 1) returns to the mission list, and the Upgrades button on the win
        // panel returns to the upgrades panel.
        Play.Game(1, 1);
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Menu");
        Assert.True(Play.Active("Menu/Level"));

        Play.Do("click Menu/Level/Missions/Mission 1", "click Menu/SelectTrain/Trains/Train 1/Go");
        Play.Mc.Win();
        Play.Do("click UI/Win/Upgrades");
        Assert.True(Play.Active("Menu/Upgrades"));
    }

    [Fact]
    public void LinesAndMissionsOpenAsFarAsTheSaveReached()
    {
        Play.LaunchSaved("usLevel", 3);
        Play.Do("click Menu/Mode/Missions");
        Assert.True(Play.Open("Menu/MissionLines/Group 1/Line 1"));
        Assert.False(Play.Open("Menu/MissionLines/Group 1/Line 2"));
        Play.Do("click Menu/MissionLines/Next");
        Assert.True(Play.Active("Menu/MissionLines/Group 2/Line 3"));
        Assert.False(Play.Active("Menu/MissionLines/Group 1"));
        // Group 2 is the last group, so its Next button is not open.
        Assert.False(Play.Open("Menu/MissionLines/Next"));
        Play.Do("click Menu/MissionLines/Prev", "click Menu/MissionLines/Group 1/Line 1");
        Assert.Equal(1, StaticData.CurrentLine);
        Assert.Equal("22nd Street", StaticData.GetMission(1).station_finish);
        Assert.True(Play.Open("Menu/Level/Missions/Mission 3"));
        Assert.False(Play.Open("Menu/Level/Missions/Mission 4"));

        Play.Do("click Menu/Level/Back", "click Menu/MissionLines/Back", "click Menu/Mode/FreeRide");
        Assert.True(Play.Open("Menu/Line/Line 3"));

        Play.LaunchSaved("usLevel", 3, "line", 2);
        Play.Do("click Menu/Mode/Missions", "click Menu/MissionLines/Group 1/Line 1", "click Menu/Level/Back", "click Menu/MissionLines/Group 1/Line 2");
        Assert.False(Play.Open("Menu/Level/Missions/Mission 3"));
        Assert.True(Play.Open("Menu/Level/Missions/Mission 1"));
    }

    [Fact]
    public void AMissionOrAFreeRideStartsTheGameScene()
    {
        Play.Launch();
        // A fresh launch shows the daily reward panel first, so it is closed before the mode
        // buttons are clicked.
        Play.Do("click Menu/DailyReward/Close", "click Menu/Mode/Missions", "click Menu/MissionLines/Group 1/Line 1", "click Menu/Level/Missions/Mission 1");
        Assert.Equal(1, StaticData.CurrentLevel);
        Assert.True(Play.Active("Menu/SelectTrain"));
        Play.Do("click Menu/SelectTrain/Trains/Train 1/Go");
        Assert.Equal("Game", Engine.ActiveScene);
        Assert.Equal("Mission 1", Play.Text("UI/Tutorial/Mission"));

        // Launch(true) relaunches over the existing save; the reward was already taken today, so
        // no Close click is needed.
        Play.Launch(true);
        Play.Do("click Menu/Mode/FreeRide", "click Menu/Line/Line 2");
        Assert.Equal(0, StaticData.CurrentLevel);
        Assert.True(Play.Active("Menu/SelectTrain"));
        Play.Do("click Menu/SelectTrain/Trains/Train 1/Go");
        Assert.Equal("Munich Hbf", Play.Mc.subway.GetComponentsInChildren<Station>()[0].name);
    }

    [Fact]
    public void TheShopSellsATrainForGoldAndSelectsIt()
    {
        // With 800 gold, Train 3 is refused and nothing changes; Train 2 costs 750 (800 - 750 =
        // 50), is selected at once and saved as bought.
        Play.LaunchSaved("gold", 800);
        Play.Do("click Menu/Mode/FreeRide", "click Menu/Line/Line 1", "click Menu/SelectTrain/Trains/Train 3/Buy");
        Assert.Equal(800, StaticData.gold);
        Assert.False(StaticData.trains[2].bought);

        Play.Do("click Menu/SelectTrain/Trains/Train 2/Buy");
        Assert.Equal(50, StaticData.gold);
        Assert.Equal(1, StaticData.SelectedTrain);
        Assert.Equal("0,0,0,True", PlayerPrefs.GetString("Train1"));
        Assert.True(Play.Active("Menu/SelectTrain/Trains/Train 2/Go"));
        Assert.False(Play.Active("Menu/SelectTrain/Trains/Train 2/Buy"));

        Play.Do("click Menu/SelectTrain/Trains/Train 1/Select");
        Assert.Equal(0, StaticData.SelectedTrain);
        Play.Do("click Menu/SelectTrain/Trains/Train 2/Select", "click Menu/SelectTrain/Trains/Train 2/Go");
        // Only the selected train's consist is active in the game.
        Assert.True(Play.Active("Trains/Consist 2"));
        Assert.False(Play.Active("Trains/Consist 1"));
    }

    [Fact]
    public void UpgradesCostGoldUpToTheTopLevel()
    {
        // At saved Engine level 0 the panel shows 1/10, value 90 and price 30. One buy takes 100
        // to 70, shows 2/10, fills the bar to 2/10 = 0.2, raises the value to 100 and saves
        // "1,0,0,True".
        Play.LaunchSaved("gold", 100);
        Play.Do("click Menu/Mode/FreeRide", "click Menu/Line/Line 1", "click Menu/SelectTrain/Upgrades");
        Assert.Equal("1/10", Play.Text("Menu/Upgrades/EngineLevel"));
        Assert.Equal("90", Play.Text("Menu/Upgrades/Value"));
        Assert.Equal("30", Play.Text("Menu/Upgrades/Buy/Price"));

        Play.Do("click Menu/Upgrades/Buy");
        Assert.Equal(70, StaticData.gold);
        Assert.Equal("2/10", Play.Text("Menu/Upgrades/EngineLevel"));
        Assert.Equal(0.2f, Play.Get<Image>("Menu/Upgrades/EngineBar").fillAmount, 3);
        Assert.Equal("100", Play.Text("Menu/Upgrades/Value"));
        Assert.Equal("1,0,0,True", PlayerPrefs.GetString("Train0"));

        Play.Do("click Menu/Upgrades/Capacity");
        // The label text keeps its trailing space.
        Assert.Equal("CAPACITY ", Play.Text("Menu/Upgrades/Current"));
        Assert.Equal("+5", Play.Text("Menu/Upgrades/Increase"));
        // The Brakes item also costs 30 at level 0 (70 - 30 = 40) and displays one more than the
        // stored level.
        Play.Do("click Menu/Upgrades/Items/Brakes/Buy");
        Assert.Equal(40, StaticData.gold);
        Assert.Equal("LEVEL 2", Play.Text("Menu/Upgrades/Items/Brakes/Level"));
        Assert.Equal(1, StaticData.trains[0].upgrade_level[UpgradeType.Brakes]);

        // The second Engine buy costs 40 and leaves 0 gold; the third has no gold left and changes
        // nothing. That matches a price of 30 plus 10 per stored level.
        Play.Do("click Menu/Upgrades/Engine", "click Menu/Upgrades/Buy", "click Menu/Upgrades/Buy");
        Assert.Equal(0, StaticData.gold);
        Assert.Equal(2, StaticData.Upgrades[0][UpgradeType.Engine].level);

        // Stored level 8 shows 9/10 and costs 110 (200 - 110 = 90). Reaching 10/10 hides Buy and
        // disables the increase text.
        Play.LaunchSaved("gold", 200, "Train0", "8,0,0,True");
        Play.Do("click Menu/Mode/FreeRide", "click Menu/Line/Line 1", "click Menu/SelectTrain/Upgrades", "click Menu/Upgrades/Buy");
        Assert.Equal(90, StaticData.gold);
        Assert.Equal("10/10", Play.Text("Menu/Upgrades/EngineLevel"));
        Assert.False(Play.Active("Menu/Upgrades/Buy"));
        Assert.False(Play.Get<Text>("Menu/Upgrades/Increase").enabled);

        // The Buy state on each item follows the selected train: train 0 at stored level 9 has no
        // Engine Buy, and train 1 at 0 does.
        Play.LaunchSaved("Train0", "9,0,0,True", "Train1", "0,0,0,True");
        Play.Do("click Menu/Mode/FreeRide", "click Menu/Line/Line 1", "click Menu/SelectTrain/Upgrades");
        Assert.False(Play.Active("Menu/Upgrades/Items/Engine/Buy"));
        Play.Do("click Menu/Upgrades/Back", "click Menu/SelectTrain/Trains/Train 2/Select", "click Menu/SelectTrain/Upgrades");
        Assert.True(Play.Active("Menu/Upgrades/Items/Engine/Buy"));
    }

    [Fact]
    public void TheControlsSettingChoosesTheGamesControls()
    {
        Play.Launch();
        // The control mode chosen in the menu settings carries into the game scene.
        Play.Do("click Menu/Options", "click Menu/Settings/Hardcore");
        Play.Game(1, 0);
        Assert.True(Play.Active("UI/Controls/Hardcore"));
        Assert.False(Play.Active("UI/Controls/Arcade"));
        // Clicking Direction moves the knob down to (0, -20), and with half throttle for 2 seconds
        // the speed turns negative, so the train runs in reverse.
        Play.Do("click UI/Controls/Hardcore/Direction", "slide UI/Controls/Hardcore/Speed 0.5", "run 2");
        Assert.Equal(new Vector2(0, -20), Play.Get<RectTransform>("UI/Controls/Hardcore/Direction/Knob").anchoredPosition);
        Assert.True(Play.Mc.kmh < 0f);
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Arcade");
        Assert.True(Play.Active("UI/Controls/Arcade"));
        Assert.False(Play.Active("UI/Controls/Hardcore"));
    }

    [Fact]
    public void ClearDeletesTheSaveAndLoadsAScene()
    {
        Play.LaunchSaved("gold", 300);
        // Clear removes the saved keys and then loads the Game scene.
        Play.Do("click Menu/Clear");
        Assert.False(PlayerPrefs.HasKey("gold"));
        Assert.Equal("Game", Engine.ActiveScene);
    }

    [Fact]
    public void TheDailyRewardPaysOncePerDayAndGrowsWithTheStreak()
    {
        Play.Launch();
        // On day 1 the offer is 100 and only the first star is lit; claiming moves rewardDaysCount
        // on to 2.
        Assert.True(Play.Active("Menu/DailyReward"));
        Assert.Equal("100", Play.Text("Menu/DailyReward/Count"));
        Assert.True(Play.Get<Image>("Menu/DailyReward/Day 1/Star").enabled);
        Assert.False(Play.Get<Image>("Menu/DailyReward/Day 2/Star").enabled);
        Play.Do("click Menu/DailyReward/Close", "click Menu/Claim");
        Assert.Equal(100, StaticData.gold);
        Assert.Equal("100", Play.Text("Menu/Gold"));
        Assert.False(Play.Active("Menu/DailyReward"));
        Assert.Equal(2, DailyRewardScript.rewardDaysCount);

        // Setting the last claim to yesterday keeps the streak, so the offer grows to 200; two
        // relaunches in a row still show the same offer.
        DailyRewardScript.lastDailyReward = DateTime.Today.AddDays(-1);
        Play.Launch(true);
        Play.Launch(true);
        Assert.Equal("200", Play.Text("Menu/DailyReward/Count"));
        Play.Do("click Menu/DailyReward/Close");
        Assert.Equal(200, StaticData.gold);

        // A two-day gap breaks the streak, so the offer falls back to 100 and the count to 1.
        DailyRewardScript.lastDailyReward = DateTime.Today.AddDays(-2);
        Play.Launch(true);
        Assert.Equal("100", Play.Text("Menu/DailyReward/Count"));
        Assert.Equal(1, DailyRewardScript.rewardDaysCount);
    }

    [Fact]
    public void TheDailyDebugPanelWorksInADebugBuild()
    {
        // The debug panel only appears in a debug build, so the flag is forced on and set back in
        // finally.
        Debug.isDebugBuild = true;
        try
        {
            Play.Launch();
            Play.Do("click Menu/DailyReward/Close");
            Assert.Equal("rewardDaysCount: 2", Play.Text("Menu/DailyDebug/rewardDaysCount"));
            // AddDay moves the panel's clock a day ahead, so a second claim pays the day-2 amount
            // (100 + 200 = 300).
            Play.Do("click Menu/DailyDebug/AddDay", "click Menu/Claim");
            Assert.Equal("Now: " + DateTime.Today.AddDays(1), Play.Text("Menu/DailyDebug/Now"));
            Play.Do("click Menu/DailyReward/Close");
            Assert.Equal(300, StaticData.gold);
            Assert.Equal("rewardDaysCount: 3", Play.Text("Menu/DailyDebug/rewardDaysCount"));
            // After AddHour, a claim pays 100 more and the counter drops back to 2.
            Play.Do("click Menu/DailyDebug/AddHour", "click Menu/Claim", "click Menu/DailyReward/Close");
            Assert.Equal(400, StaticData.gold);
            Assert.Equal("rewardDaysCount: 2", Play.Text("Menu/DailyDebug/rewardDaysCount"));
            Play.Do("click Menu/DailyDebug/Reset", "click Menu/DailyDebug/Clear");
            Assert.False(PlayerPrefs.HasKey("gold"));
        }
        finally { Debug.isDebugBuild = false; }
    }

    [Fact]
    public void TheRewardWheelPaysTheSlotItStopsOn()
    {
        Play.Launch();
        // The Fortune button only opens after about a second, hence the 1.1 s run.
        Play.Do("click Menu/DailyReward/Close", "run 1.1");
        Assert.True(Play.Open("Menu/Fortune"));
        Play.Do("click Menu/Fortune", "click Menu/Wheel/Spin");
        Assert.False(Play.Open("Menu/Wheel/Spin"));
        Play.Do("run 5");
        // The wheel has six 60-degree slots. For example, a stop at z = 125 gives Math.Round(2.08)
        // = 2, so slot 2, and the % 6 folds a 360-degree stop back to slot 0.
        int slot = (int)Math.Round(Engine.Find("Menu/Wheel/SpinWheel").transform.localEulerAngles.z / 60f) % 6;
        int won = RewardSpinScript.instance.spinWheelSetup.GetReward(slot);
        Assert.Equal(won > 0, Play.Active("Menu/Wheel/Win"));
        Assert.Equal(won == 0, Play.Active("Menu/Wheel/Lose"));
        if (won > 0) Assert.Equal(won.ToString(), Play.Text("Menu/Wheel/Win/Count"));
    }

    [Fact]
    public void CollectingAWinPaysItAndClosingGoesBackOneLayer()
    {
        Play.Launch();
        SpinWheelSetup setup = RewardSpinScript.instance.spinWheelSetup;
        // Setting every chance but the 500-coin item's to zero forces that slot; gold goes from
        // the 100 daily reward to 600.
        foreach (RewardItem item in setup.rewardsList) item.chance = item.count == 500 ? 1 : 0;
        Play.Do("click Menu/DailyReward/Close", "run 1.1", "click Menu/Fortune", "click Menu/Wheel/Spin", "run 5");
        Assert.Equal("500", Play.Text("Menu/Wheel/Win/Count"));
        Assert.Equal("CONGRATULATIONS! 500 COINS!", Play.Text("Menu/Wheel/Win/Title"));
        Play.Do("click Menu/Wheel/Win/Collect");
        Assert.Equal(600, StaticData.gold);
        Assert.Equal("600", Play.Text("Menu/Gold"));
        Assert.False(Play.Active("Menu/Wheel/Win"));
        Assert.True(Play.Active("Menu/Wheel"));
        // Collect closes only the win layer, and Close then closes the wheel itself.
        Play.Do("click Menu/Wheel/Close");
        Assert.False(Play.Active("Menu/Wheel"));

        // Forcing the 0-coin item gives the lose panel, and Ok pays nothing.
        foreach (RewardItem item in setup.rewardsList) item.chance = item.count == 0 ? 1 : 0;
        Play.Do("run 1.1", "click Menu/Fortune", "click Menu/Wheel/Spin", "run 5");
        Assert.True(Play.Active("Menu/Wheel/Lose"));
        Play.Do("click Menu/Wheel/Lose/Ok");
        Assert.Equal(600, StaticData.gold);
    }

    [Fact]
    public void AnUnfinishedAdReopensTheWheelWithoutASpin()
    {
        Play.Launch();
        // With WatchToEnd off, the rewarded ad counts as unfinished. The wheel stays open with no
        // result, and Spin can be pressed again.
        Heyzap.HZIncentivizedAd.WatchToEnd = false;
        try
        {
            Play.Do("click Menu/DailyReward/Close", "run 1.1", "click Menu/Fortune", "click Menu/Wheel/Spin", "run 5");
            Assert.True(Play.Active("Menu/Wheel"));
            Assert.False(Play.Active("Menu/Wheel/Win") || Play.Active("Menu/Wheel/Lose"));
            Assert.True(Play.Open("Menu/Wheel/Spin"));
        }
        finally { Heyzap.HZIncentivizedAd.WatchToEnd = true; }
    }

    [Fact]
    public void TheCrossPromoBannerShowsAnotherAppOncePerInstall()
    {
        Play.Launch();
        // The banner appears after a short delay and lists one promoted app; clicking it opens
        // that app's store page and hides the canvas.
        Play.Do("run 0.2");
        Assert.True(Play.Get<Canvas>("Promo").enabled);
        Assert.Equal(64, Play.Get<Image>("Promo/Banner").sprite.texture.width);
        Assert.Equal(new[] { "com.subwaydev.metro" }, Play.Get<CrossPromoBanner>("Promo/Banner").tempBase.Select(g => g.bundle));
        Assert.Contains("OpenURL market://details?id=com.subwaydev.metro", Play.Printed("click Promo/Banner"));
        Assert.False(Play.Get<Canvas>("Promo").enabled);

        // On a relaunch over the same save the banner stays hidden.
        Play.Launch(true);
        Play.Do("run 0.2");
        Assert.False(Play.Get<Canvas>("Promo").enabled);
    }

    [Fact]
    public void AdsShowAtLaunchInAGameOnWinAndOnLose()
    {
        Play.Launch();
        // Play.Printed captures what the given actions print, so each assert checks that an
        // interstitial was requested.
        Assert.True(Heyzap.HZInterstitialAd.IsAvailable());
        Play.Game(1, 1);
        Assert.Contains("Ad: interstitial", Play.Printed("run 2.1"));
        // Restarting a mission shows the ad again after 2.1 s, and winning and losing each show
        // one.
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Restart", "click UI/Tutorial/Next");
        Assert.Contains("Ad: interstitial", Play.Printed("run 2.1"));
        MainController mc = Play.Mc;
        Assert.Contains("Ad: interstitial", Play.Printed(mc.Win));
        Assert.Contains("Ad: interstitial", Play.Printed(mc.Lose));

        Play.Do("click UI/Lose/Menu", "click Menu/Level/Back", "click Menu/MissionLines/Back");
        Play.Game(1, 0);
        Play.Do("run 2.1");
        // In a free ride, time alone shows no ad here; the ad comes with the stop at the sign.
        Assert.Contains("Ad: interstitial", Play.Printed(() => Play.StopAtSign()));
    }

    [Fact]
    public void LinkButtonsOpenTheScenesAddress()
    {
        Play.Launch();
        // Each link button prints the OpenURL call it would make; Rate Us on the pause panel opens
        // the same page as Free Games there.
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=subwaydev", Play.Printed("click Menu/FreeGames"));
        Play.Game(1, 0);
        string game = "OpenURL https://play.google.com/store/apps/details?id=com.subwaydev.driver";
        Assert.Contains(game, Play.Printed("click UI/Controls/Pause", "click UI/Pause/FreeGames"));
        Assert.Contains(game, Play.Printed("click UI/Pause/RateUs"));
    }
}
