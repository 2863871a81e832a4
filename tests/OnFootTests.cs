/*
 * These xUnit tests cover the driver on foot after a station stop: leaving the cab, entering a
 * carriage or the cab from outside, getting back in, the on-foot joystick, the achievements panels
 * and the sliding doors. The helper commands "place x y z", "turn degrees" and "drag" steer the
 * first-person controller, and Walker reads its position.
 */
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnFootTests
{
    static Vector3 Walker { get { return Play.Mc.fpsController.transform.position; } }

    [Fact]
    public void TheDriverWalksOutIntoACarriageAndTheCabAndBackIntoTheTrain()
    {
        Play.Launch();
        Play.Game(1, 0);
        Play.StopAtSign();
        Play.Do("click UI/Controls/Arcade/Doors", "click UI/Controls/GetOut");
        Assert.True(Play.Mc.onFoot);
        // Getting out puts the walker at the station's exit point and swaps the driving controls
        // for the player UI.
        Assert.Equal(Engine.Find("Subway/Station 3/ExitDirect").transform.position, Walker);
        Assert.False(Play.Active("UI/Controls"));
        Assert.True(Play.Active("UI/PlayerUI"));
        Assert.True(Play.Active("UI/PlayerUI/GetIn"));

        float car = Play.Mc.mainTrain.prev.transform.position.z;
        // Entering a carriage moves the walker to its first inner spawn point, and leaving returns
        // to the exact spot the walker came from.
        Play.Do("place 3.2 1 " + (car - 10), "click UI/PlayerUI/GetInCarriage");
        Assert.Equal(Play.Mc.mainTrain.prev.inner_spawn_points[0].position, Walker);
        Play.Do("click UI/PlayerUI/GetOutCarriage");
        Assert.Equal(new Vector3(3.2f, 1, car - 10), Walker);

        // Inside the cab the walker stands at the cab's second child, and the cab renderer is on
        // only while the walker is there.
        Play.Do("place 2.5 1 " + (car - 3), "click UI/PlayerUI/GetInCabin", "turn 0");
        Assert.Equal(Play.Mc.mainTrain.prev.cabin.transform.GetChild(1).position, Walker);
        Assert.True(Play.Mc.mainTrain.prev.cabin.GetComponent<Renderer>().enabled);
        Play.Do("click UI/PlayerUI/GetOutCabin");
        Assert.Equal(new Vector3(2.5f, 1, car - 3), Walker);
        Assert.False(Play.Mc.mainTrain.prev.cabin.GetComponent<Renderer>().enabled);

        // Getting in from 0.5 behind the car while facing 270 degrees ends on-foot mode and turns
        // the first-person controller off.
        Play.Do("place 3.2 1 " + (car - 0.5f), "turn 270", "click UI/PlayerUI/GetIn");
        Assert.False(Play.Mc.onFoot);
        Assert.True(Play.Active("UI/Controls"));
        Assert.False(Play.Mc.fpsController.activeSelf);
        Assert.False(Play.Active("UI/PlayerUI"));
    }

    [Fact]
    public void TheJoystickShowsWhereADragStartsOnlyOnFoot()
    {
        Play.Launch();
        Play.Game(1, 0);
        // While driving, a drag shows no joystick.
        Play.Do("drag 100 100 150 100");
        Assert.False(Play.Get<Image>("UI/Touch/Joystick").enabled);
        Play.StopAtSign();
        Play.Do("click UI/Controls/GetOut", "drag 100 100 150 100");
        Assert.True(Play.Get<Image>("UI/Touch/Joystick").enabled);
        Assert.True(Play.Get<Image>("UI/Touch/Back").enabled);
        // On foot, the joystick sits at the drag's end point during the drag. On release it is
        // hidden and moves back to the drag's start.
        Assert.Equal(new Vector3(150, 100, 0), Engine.Find("UI/Touch/Joystick").transform.position);
        Assert.Contains("UI/Touch/Joystick at (150.0, 100.0, 0.0)\n", Host.Show());
        Play.Do("release");
        Assert.False(Play.Get<Image>("UI/Touch/Joystick").enabled);
        Assert.DoesNotContain("UI/Touch/Joystick", Host.Show());
        Assert.Equal(new Vector3(100, 100, 0), Engine.Find("UI/Touch/Joystick").transform.position);
    }

    [Fact]
    public void TheAchievementsPanelAndTheUnlockScreen()
    {
        Play.Launch();
        Play.Game(1, 0);
        // The achievements panel lists a row only when its Level is above 0; with none, it shows
        // the None entry.
        Play.Get<AchivView>("UI/Achievements/Row/SpeedLover").Level = 2;
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Achievements");
        Assert.False(Play.Active("UI/Achievements/None"));
        Assert.True(Play.Active("UI/Achievements/Row/SpeedLover"));
        Play.Get<AchivView>("UI/Achievements/Row/SpeedLover").Level = 0;
        Play.Do("click UI/Achievements/Close", "click UI/Pause/Achievements");
        Assert.True(Play.Active("UI/Achievements/None"));
        Assert.False(Play.Active("UI/Achievements/Row/SpeedLover"));
        Play.Do("click UI/Achievements/Close", "click UI/Pause/Resume");

        Sprite badge = Play.Mc.events.speed_lover_spr;
        // The unlock screen pauses time until Ok and shows the given level, name and sprite.
        Play.Mc.events.achiev_screen.Show(badge, 2, "Drive fast", "SPEED LOVER");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Play.Active("UI/Achievement"));
        Assert.Equal("LEVEL 2", Play.Text("UI/Achievement/Level"));
        Assert.Equal("SPEED LOVER", Play.Text("UI/Achievement/Name"));
        Assert.Same(badge, Play.Get<Image>("UI/Achievement/Image").sprite);
        Play.Do("click UI/Achievement/Ok");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SlidingDoorsOpenAndClose()
    {
        Play.Launch();
        Play.Game(1, 0);
        Door door = Engine.Find("Trains/Consist 1/Carriage 1/RightDoors/Door 1").GetComponent<Door>();
        // Open animates both leaves to their open positions within 2 s, and Close brings them back
        // to zero.
        door.Open();
        Assert.True(door.Animating);
        Play.Do("run 2");
        Assert.Equal(door.left_door_open_position, door.left.localPosition);
        Assert.Equal(door.right_door_open_position, door.right.localPosition);
        Assert.False(door.Animating);
        door.Close();
        Play.Do("run 2");
        Assert.Equal(Vector3.zero, door.left.localPosition);
        Assert.Equal(Vector3.zero, door.right.localPosition);
    }
}
