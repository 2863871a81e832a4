/*
 * These xUnit tests play missions and free rides through Play.Game(line, level), then drive with
 * Play.StopAtSign and Play.DriveTo and read Play.Minimap and Play.Z. They check doors and
 * passenger boarding, gold paid or fined, the win and lose panels and the saved progress. They
 * also cover timers, the tutorial, pausing, weather and the rating prompt. Each mission test first
 * seeds the save so that the played mission is unlocked.
 */
using System.Linq;
using DigitalRuby.RainMaker;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
    [Fact]
    public void AStopAtTheSignOpensTheDoorsAndBoardsThePassengers()
    {
        Play.Launch();
        Play.Game(1, 0);
        // The minimap shows the distance to the next stop: 750 at the start and within 3 of zero
        // after a good stop.
        Assert.Equal(750f, Play.Minimap);
        Play.StopAtSign();
        Assert.InRange(Play.Minimap, -3f, 3f);
        Assert.Equal(150, StaticData.gold);
        // A correct stop switches to the direct camera and offers the get-out button.
        Assert.Equal("CamDirect", Play.Mc.cam.transform.parent.name);
        Assert.True(Play.Active("UI/Controls/GetOut"));

        Station station = Play.Mc.subway.GetComponentsInChildren<Station>()[0];
        Play.Do("click UI/Controls/Arcade/Doors");
        Assert.True(Play.Mc.doorsOpen);
        Assert.True(Play.Mc.snd_controller.doors_open.isPlaying);
        // The Animator records the triggers it was sent, so the assert checks that the doors of
        // carriage 2 received exactly one trigger.
        Assert.Equal(new[] { "doorR" }, Engine.Find("Trains/Consist 1/Carriage 2/RightDoors").GetComponent<Animator>().triggers);
        // Twelve seconds with open doors lets every passenger that was counted at each spot board,
        // and boarding adds 50 gold (150 to 200).
        Play.Do("run 12");
        Assert.Equal(200, StaticData.gold);
        Assert.True(station.direct_spots.SelectMany(s => s.passangers.Take(s.count)).All(p => p.passanger.Reached));

        // Closing plays the announcement first; the door-close sound only starts half a second
        // later.
        Play.Do("click UI/Controls/Arcade/Doors");
        Assert.True(Play.Mc.snd_controller.doors_close_announce.isPlaying);
        Assert.False(Play.Mc.snd_controller.doors_close.isPlaying);
        Play.Do("run 0.5");
        Assert.True(Play.Mc.snd_controller.doors_close.isPlaying);
        Assert.False(Play.Mc.doorsOpen);

        // Once the train has left the station, the doors button ends with the doors shut.
        Play.Do("click UI/Controls/Arcade/Doors");
        Play.DriveTo(810f);
        Play.Do("click UI/Controls/Arcade/Doors");
        Assert.False(Play.Mc.doorsOpen);
    }

    [Fact]
    public void PassengersWithoutTimeToBoardWalkBack()
    {
        Play.Launch();
        Play.Game(1, 0);
        Play.StopAtSign();
        Station station = Play.Mc.subway.GetComponentsInChildren<Station>()[0];
        Passenger[] all = station.direct_spots.SelectMany(s => s.passangers.Take(s.count)).Select(p => p.passanger).ToArray();
        // Doors closed after 2.6 s strand anyone still at the origin, and those passengers never
        // move.
        Play.Do("click UI/Controls/Arcade/Doors", "run 2.6");
        Passenger[] idle = all.Where(p => p.passanger.localPosition == Vector3.zero).ToArray();
        Play.Do("click UI/Controls/Arcade/Doors", "run 12");
        Assert.All(idle, p => Assert.Equal(Vector3.zero, p.passanger.localPosition));
        Passenger[] waiting = all.Where(p => !p.Reached).ToArray();
        Assert.NotEmpty(waiting);
        // The passengers left behind stay within 0.6 of their spots, and the smaller boarding pay
        // keeps gold under 190.
        Assert.All(waiting, p => Assert.InRange(Vector3.Distance(p.passanger.position, p.transform.position), 0f, 0.6f));
        Assert.True(StaticData.gold < 190);
    }

    [Fact]
    public void StoppingShortOrPassingTheSignIsNoStop()
    {
        Play.LaunchSaved("gold", 100);
        Play.Game(1, 0);
        // Stopping 10 units short of the sign is not a station stop: no get-out button, and the
        // doors refuse to open.
        Play.StopAtSign(10f);
        Assert.Equal(200, StaticData.gold);
        Assert.False(Play.Active("UI/Controls/GetOut"));
        Play.Do("click UI/Controls/Arcade/Doors");
        Assert.False(Play.Mc.doorsOpen);

        // Rolling past the sign at 0.15 costs a 40-gold station penalty (200 to 160), and stopping
        // afterwards does not fine again.
        Play.DriveTo(755f, 0.15f);
        Assert.Equal(160, StaticData.gold);
        Assert.Equal("Station Penalty", Play.Text("UI/Penalty/Type"));
        Assert.True(Play.Active("UI/Penalty"));
        Play.Do("slide UI/Controls/Arcade/Speed 0", "slide UI/Controls/Arcade/Brake 1", "run 1");
        Assert.Equal(160, StaticData.gold);
    }

    [Fact]
    public void WinningAMissionPaysItsRewardAndOpensTheNext()
    {
        Play.Launch();
        Play.Game(1, 1);
        // The finish of mission 1 lies at 2200. Winning pays 50, saves gold and the next usLevel,
        // and freezes time.
        Play.DriveTo(2200f);
        Assert.True(Play.Active("UI/Win"));
        Assert.Equal("50", Play.Text("UI/Win/Reward"));
        Assert.Equal(150, PlayerPrefs.GetInt("gold"));
        Assert.Equal(2, PlayerPrefs.GetInt("usLevel"));
        Assert.Equal(0f, Time.timeScale);

        Play.Do("click UI/Win/Next");
        Assert.Equal(2, StaticData.CurrentLevel);
        Assert.Equal("Mission 2", Play.Text("UI/Tutorial/Mission"));

        Play.LaunchSaved("usLevel", 10);
        Play.Game(1, 10);
        Play.Mc.Win();
        Assert.Equal(2, PlayerPrefs.GetInt("line"));
    }

    [Fact]
    public void AMissionIsWonByStoppingAtItsFinishAndLostByPassingIt()
    {
        Play.LaunchSaved("usLevel", 4);
        Play.Game(1, 4);
        // Mission 4 needs two stops to win and pays 70; driving past the finish to 3560 loses it.
        Play.StopAtSign();
        Play.StopAtSign();
        Assert.True(Play.Active("UI/Win"));
        Assert.Equal("70", Play.Text("UI/Win/Reward"));

        Play.Do("click UI/Win/Restart", "click UI/Tutorial/Next");
        Play.DriveTo(3560f);
        Assert.True(Play.Active("UI/Lose"));
        Assert.False(Play.Active("UI/Win"));
    }

    [Fact]
    public void MissionsOfTheOtherLinesAreWonAndLostToo()
    {
        Play.LaunchSaved("line", 3, "gerLevel", 2, "ukLevel", 2);
        Play.Game(2, 2);
        for (int i = 0; i < 3; i++) Play.StopAtSign();
        Assert.True(Play.Active("UI/Win"));
        Assert.InRange(Play.Minimap, -4f, 4f);
        Play.Do("click UI/Win/Restart", "click UI/Tutorial/Next");
        Play.DriveTo(2200f);
        Assert.True(Play.Active("UI/Lose"));

        Play.Do("click UI/Lose/Menu", "click Menu/Level/Back", "click Menu/MissionLines/Back");
        Play.Game(3, 2);
        for (int i = 0; i < 3; i++) Play.StopAtSign();
        Assert.True(Play.Active("UI/Win"));
        Assert.Equal("120", Play.Text("UI/Win/Reward"));
    }

    [Fact]
    public void AMissionBeforeItsStationRunsBackToItAsTheMinimapCounts()
    {
        Play.LaunchSaved("usLevel", 2);
        Play.Game(1, 2);
        // Mission 2 starts reversed at z = 4200, beyond its station, and the minimap still reaches
        // zero at the stop.
        Assert.True(Play.Mc.revers);
        Assert.Equal(4200f, Play.Z);
        Assert.Equal("Bayshore", Play.Text("UI/Controls/Minimap/Label"));
        Play.StopAtSign();
        Assert.InRange(Play.Minimap, -3f, 3f);
        Assert.True(Play.Active("UI/Win"));
    }

    [Fact]
    public void SkippingAStationThatMayNotBeSkippedLoses()
    {
        Play.LaunchSaved("usLevel", 6);
        Play.Game(1, 6);
        // The timer counts down from 12 minutes. Driving past a station that the mission does not
        // let you skip loses, even before time runs out.
        Assert.Equal("12 : 00", Play.Text("UI/Timer/Label"));
        Play.Do("run 10.5");
        Assert.Equal("11 : 50", Play.Text("UI/Timer/Label"));
        Play.DriveTo(2200f);
        Assert.True(Play.Active("UI/Lose"));
    }

    [Fact]
    public void TheSpeedChallengeNeedsTheSpeedBeforeTheStop()
    {
        Play.LaunchSaved("usLevel", 3);
        Play.Game(1, 3);
        // Three slow stops lose mission 3; reaching 3600 at full throttle before the stop wins it.
        for (int i = 0; i < 3; i++) Play.StopAtSign();
        Assert.True(Play.Active("UI/Lose"));

        Play.Do("click UI/Lose/Restart", "click UI/Tutorial/Next");
        Play.DriveTo(3600f, 1f);
        Play.StopAtSign();
        Assert.True(Play.Active("UI/Win"));
    }

    [Fact]
    public void RunningOutOfTimeLoses()
    {
        Play.LaunchSaved("line", 3, "ukLevel", 3);
        Play.Game(3, 3);
        Assert.Equal("3 : 00", Play.Text("UI/Timer/Label"));
        // A 3-minute mission has not lost after 175 s but has lost by 185 s.
        Play.Do("run 175");
        Assert.False(Play.Active("UI/Lose"));
        Play.Do("run 10");
        Assert.True(Play.Active("UI/Lose"));
    }

    [Fact]
    public void PauseResumeAndTheGamesMenuButtons()
    {
        Play.Launch();
        Play.Game(1, 1);
        Play.Do("click UI/Controls/Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Active("UI/Pause"));
        Play.Do("click UI/Pause/Resume");
        Assert.Equal(1f, Time.timeScale);
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Restart");
        // Restart shows the tutorial panel again with time frozen until Next is clicked.
        Assert.True(Play.Active("UI/Tutorial"));
        Assert.Equal(0f, Time.timeScale);
        Play.Do("click UI/Tutorial/Next", "click UI/Controls/Pause", "click UI/Pause/Menu");
        Assert.Equal("Menu", Engine.ActiveScene);
    }

    [Fact]
    public void TheFirstGameShowsTheIntroBeforeTheMissionText()
    {
        Play.Launch();
        Play.Do("click Menu/DailyReward/Close", "click Menu/Mode/Missions", "click Menu/MissionLines/Group 1/Line 1",
            "click Menu/Level/Missions/Mission 1", "click Menu/SelectTrain/Trains/Train 1/Go");
        Assert.Equal("Hello, trainee! I am here to show you how to drive a train.", Play.Text("UI/Tutorial/Text"));
        Assert.Equal(0f, Time.timeScale);
        // The first game plays eight intro pages before the mission text, and "first time" is
        // already 0 while that last page is shown.
        for (int i = 0; i < 8; i++) Play.Do("click UI/Tutorial/Next");
        Assert.Equal("Reach 22nd Street station.", Play.Text("UI/Tutorial/Text"));
        Assert.Equal(0, PlayerPrefs.GetInt("first time"));
        Play.Do("click UI/Tutorial/Next");
        Assert.False(Play.Active("UI/Tutorial"));
        Assert.Equal(1f, Time.timeScale);

        Play.Do("click UI/Controls/Pause", "click UI/Pause/Restart");
        // A restart skips the intro and shows only the mission text.
        Assert.Equal("Reach 22nd Street station.", Play.Text("UI/Tutorial/Text"));

        Play.Launch(true);
        Play.Game(1, 0);
        // A free ride on a relaunch shows no tutorial and does not pause.
        Assert.False(Play.Active("UI/Tutorial"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void NightAndRainFollowTheMission()
    {
        Play.LaunchSaved("usLevel", 7);
        Play.Game(1, 7);
        // Weather is applied within 0.6 s. Mission 7 is night with rain, and Host.Show summarizes
        // sky, light and rain.
        Play.Do("run 0.6");
        Assert.Equal("Night", RenderSettings.skybox.name);
        Assert.Equal(0.25f, Play.Mc.global_light.intensity);
        Assert.True(Play.Active("Rain/RainFall"));
        Assert.True(Play.Get<AudioSource>("Rain").isPlaying);
        Assert.True(Play.Get<AudioSource>("Rain").loop);
        Assert.Contains("Sky Night, light 0.25, rain\n", Host.Show());

        Play.Do("click UI/Controls/Pause", "click UI/Pause/Menu", "click Menu/Level/Missions/Mission 1", "click Menu/SelectTrain/Trains/Train 1/Go", "click UI/Tutorial/Next", "run 0.6");
        Assert.Equal("Day", RenderSettings.skybox.name);
        Assert.Equal(1f, Play.Mc.global_light.intensity);
        Assert.False(Play.Active("Rain/RainFall"));
        Assert.Contains("Sky Day, light 1.00, dry\n", Host.Show());

        Play.Do("click UI/Controls/Pause", "click UI/Pause/Menu", "click Menu/Level/Back", "click Menu/MissionLines/Back");
        Play.Game(1, 0);
        Play.Do("run 0.6");
        // A free ride may start with rain, so it restarts up to five times; the test only requires
        // that one start comes up dry.
        for (int i = 0; i < 5 && Play.Active("Rain/RainFall"); i++) Play.Do("click UI/Controls/Pause", "click UI/Pause/Restart", "run 0.6");
        Assert.False(Play.Active("Rain/RainFall"));
    }

    [Fact]
    public void AWonMissionAsksForARatingUntilRated()
    {
        Play.Launch();
        Play.Game(1, 1);
        Play.Mc.Win();
        Assert.True(Play.Active("UI/RateUs"));
        // Choosing star 3 fills the first three stars by alpha. The toggle label then offers to
        // hide the windows.
        Play.Do("click UI/RateUs/Stars/Star 3");
        Image[] stars = Engine.Find("UI/RateUs/Stars").GetComponentsInChildren<Image>();
        Assert.Equal(new[] { 1f, 1f, 1f, 0f, 0f }, stars.Select(s => s.color.a));
        Assert.Equal("Hide Rating Windows", Play.Text("UI/RateToggle/Label"));
        Assert.Contains("OpenURL mailto:support@subwaydev.example?subject=Feedback", Play.Printed("click UI/RateUs/Email"));
        Play.Do("click UI/RateUs/Close");
        Assert.False(Play.Active("UI/RateUs"));
        Assert.Equal("Show Rating Windows", Play.Text("UI/RateToggle/Label"));
        Play.Do("click UI/RateToggle");
        Assert.True(Play.Active("UI/RateUs"));
        // Rating stores RateUs = 1 and closes the prompt, so later wins no longer show it.
        Assert.Contains("OpenURL market://details?id=com.subwaydev.driver", Play.Printed("click UI/RateUs/Rate"));
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        Assert.False(Play.Active("UI/RateUs"));

        Play.Do("click UI/Win/Restart", "click UI/Tutorial/Next");
        Play.Mc.Win();
        Assert.False(Play.Active("UI/RateUs"));
        // The glow graphic never takes raycasts.
        Assert.False(Play.Get<TalroDor.VSRATE.GraphicIgnoreRaycast>("UI/RateUs/Glow").IsRaycastLocationValid(Vector2.zero, null));
    }
}
