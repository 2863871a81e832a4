/*
 * Checks a mission's line and train set-up, the arcade levers and the gauges, the console's answer
 * to bad commands, the camera cycle, the turn back at a finish node and a passing train. Each test
 * launches the game, sometimes with saved prefs that pick the line or the train, starts a mission
 * and drives it by text commands through Play and Host, then reads the state of the controller in
 * Play.Mc and of the UI objects found by their path. Node reads the line's nodes by their order
 * under the subway object.
 */
using System.Linq;
using DigitalRuby.RainMaker;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static Transform Node(int i) { return Play.Mc.subway.GetChild(i); }

    [Fact]
    public void TheLineIsBuiltAndTheTrainPlacedAtTheMissionsStart()
    {
        Play.LaunchSaved("line", 2);
        Play.Game(2, 1);
        Assert.Equal(20, Play.Mc.subway.childCount);
        Assert.Equal(new[] { "Munich Hbf", "München Hackerbrücke", "München Donnersbergerbrücke", "Neuhausen junction", "München Hirschgarten", "München-Laim" },
            Play.Mc.subway.GetComponentsInChildren<Station>(true).Select(s => s.name));
        SubwayNode second = Node(1).GetComponent<SubwayNode>();
        Assert.Same(Node(0).GetComponent<SubwayNode>(), second.prev);
        Assert.Same(Node(2).GetComponent<SubwayNode>(), second.next);
        Assert.Equal(3, Enumerable.Range(0, 20).Count(i => Node(i).gameObject.activeSelf));
        Assert.InRange(Play.Z, 745f, 751f);
        Assert.True(Play.Active("Trains/Freight"));
        Assert.False(Play.Active("UI/Controls/Arcade/Doors"));

        // The saved Train0 value picks consist 1, and the first station's two direct spots hold 4
        // and 3.
        Play.LaunchSaved("Train0", "0,0,1,True");
        Play.Game(1, 0);
        Assert.True(Play.Active("Trains/Consist 1"));
        Station first = Play.Mc.subway.GetComponentsInChildren<Station>()[0];
        Assert.Equal(new[] { 4, 3 }, first.direct_spots.Select(s => s.count));
    }

    [Fact]
    public void AFreeRideFromTheMenuDrivesOnTheLeversAndTheGaugesFollow()
    {
        Play.Launch();
        Play.Game(1, 0);
        // Half throttle for five seconds gives 40 to 50 km/h, and the speedometer must show the
        // same value to three decimal places.
        Play.Do("slide UI/Controls/Arcade/Speed 0.5", "run 5");
        float speed = Play.Mc.kmh;
        Assert.InRange(speed, 40f, 50f);
        Assert.Equal(speed, Play.Get<Mesurer>("UI/Controls/Speedometer").Value, 3);
        Assert.Equal(1f, Play.Mc.train_snd.volume);
        Assert.True(Play.Z > 100f);
        Assert.Equal("San Francisco", Play.Text("UI/Controls/Minimap/Label"));

        // The brake sound starts as soon as the brake is applied, and one second later the train
        // stands still with the engine sound at zero and the brake sound over.
        Play.Do("slide UI/Controls/Arcade/Speed 0", "slide UI/Controls/Arcade/Brake 1");
        Assert.True(Play.Mc.brakes_snd.isPlaying);
        Play.Do("run 1");
        Assert.Equal(0f, Play.Mc.kmh);
        Assert.Equal(0f, Play.Mc.train_snd.volume);
        Assert.False(Play.Mc.brakes_snd.isPlaying);

        float stopped = Play.Z;
        // After the direction is reversed from a standstill, two seconds at half throttle must
        // move the train more than a metre back, with the knob at (0, -20).
        Play.Do("click UI/Controls/Arcade/Direction", "slide UI/Controls/Arcade/Brake 0", "slide UI/Controls/Arcade/Speed 0.5", "run 2");
        Assert.True(Play.Z < stopped - 1f);
        Assert.Equal(new Vector2(0, -20), Play.Get<RectTransform>("UI/Controls/Arcade/Direction/Knob").anchoredPosition);
        // A second click while the train is moving must leave the knob where it was.
        Play.Do("click UI/Controls/Arcade/Direction");
        Assert.Equal(new Vector2(0, -20), Play.Get<RectTransform>("UI/Controls/Arcade/Direction/Knob").anchoredPosition);

        Play.Do("click UI/Controls/Arcade/Lights");
        Assert.False(Play.Mc.lights[0].enabled);
    }

    [Fact]
    public void AMistypedCommandPrintsTheCommandsAndTheGameGoesOn()
    {
        Play.Launch();
        Play.Game(1, 0);
        // Each one is malformed, with a missing count, a count that is not a number, a slider with
        // no value or an unknown command, and each must get back the list of commands without
        // stopping the game.
        foreach (string command in new[] { "run", "run x", "slide UI/Controls/Arcade/Speed", "place 1 2" })
            Assert.StartsWith("commands: ", Host.Execute(command));
        Play.Do("slide UI/Controls/Arcade/Speed 0.5", "run 1");
        Assert.True(Play.Z > 0f);
    }

    [Fact]
    public void TheCameraSwitchesButNotInATunnel()
    {
        Play.Launch();
        Play.Game(1, 0);
        // The first click moves the camera to the side view, the third to the cabin of the car
        // before the main train, with the cabin shown and the car's body hidden, and the fourth
        // back to the controller.
        Play.Do("click UI/Controls/Arcade/Camera");
        Assert.Equal("CamSide", Play.Mc.cam.transform.parent.name);
        Play.Do("click UI/Controls/Arcade/Camera", "click UI/Controls/Arcade/Camera");
        Train car = Play.Mc.mainTrain.prev;
        Assert.Same(car.cabinLookPoint, Play.Mc.cam.transform.parent);
        Assert.True(car.cabin.GetComponent<Renderer>().enabled);
        Assert.False(car.GetComponent<Renderer>().enabled);
        Play.Do("click UI/Controls/Arcade/Camera");
        Assert.Equal("Controller", Play.Mc.cam.transform.parent.name);

        Play.Do("slide UI/Controls/Arcade/Speed 0.5");
        // Runs at most 5000 frames until the train is in a tunnel, which must happen between 18 m
        // and 582 m; a click there must leave the camera on the controller.
        for (int i = 0; i < 5000 && !Play.Mc.player.in_tunnel; i++) Engine.Frame();
        Assert.InRange(Play.Z, 18f, 582f);
        Play.Do("click UI/Controls/Arcade/Camera");
        Assert.Equal("Controller", Play.Mc.cam.transform.parent.name);
    }

    [Fact]
    public void AFinishNodeTurnsTheRunBack()
    {
        Play.LaunchSaved("gold", 5000);
        Play.Game(1, 0);
        // The drive is split by a pause and a resume, and the train must then turn back within
        // 1000 frames, between 8400 m and 8450 m.
        Play.DriveTo(8400f, 1f);
        Play.Do("click UI/Controls/Pause", "click UI/Pause/Resume");
        Play.DriveTo(8400f, 1f);
        for (int i = 0; i < 1000 && !Play.Mc.revers; i++) Engine.Frame();
        Assert.True(Play.Mc.revers);
        Assert.InRange(Play.Z, 8400f, 8450f);
        Play.Do("run 3");
        // Three seconds later the train is back below 8380 m, still reversed, and the minimap
        // shows Millbrae with its value within 4 of the distance from 7650 m; at 8400 m, for
        // example, that value is about 750.
        Assert.True(Play.Z < 8380f);
        Assert.True(Play.Mc.revers);
        Assert.Equal("Millbrae", Play.Text("UI/Controls/Minimap/Label"));
        Assert.InRange(Play.Minimap - (Play.Z - 7650f), -4f, 4f);
    }

    [Fact]
    public void APassingTrainRidesOnTheNodesThatAskForIt()
    {
        Play.Launch();
        Play.Game(1, 0);
        // At 1405 m the other train is under a node whose log holds some_train_enable, and half a
        // second later it has moved more than 10 m toward lower local z.
        Play.DriveTo(1405f);
        Transform other = Play.Mc.some_train.transform;
        Assert.Contains("some_train_enable", other.parent.GetComponent<SubwayNode>().data.log);
        Vector3 at = other.localPosition;
        Play.Do("run 0.5");
        Assert.True(other.localPosition.z < at.z - 10f);
    }
}
