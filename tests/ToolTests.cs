/*
 * Exercises the editor level tools on scenes built in memory rather than loaded from disk. Scene
 * resets the engine and makes the track piece prefabs, Menu calls a tool's context-menu method by
 * reflection, and Logged captures what a tool writes to Console.Error. Each test builds its
 * objects after that reset, runs one tool, then checks the hierarchy or data the tool left behind.
 * The last test starts from Play.Launch so the level loader runs over fresh statics and prefs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

public class ToolTests
{
    // The level tools run in the editor: on a scene's objects, by a context menu or a public method.
    static Pieces Scene()
    {
        Engine.Reset();
        GameObject model = new GameObject("Passenger");
        model.AddComponent<Animator>();
        return Track.Prefabs(new GameObject("Pieces").transform, model, new RuntimeAnimatorController());
    }

    /// <summary>
    /// Picks the one instance method whose ContextMenu item matches exactly; Single throws on no
    /// match or on two, so a renamed item fails the test. Invoke passes no arguments, so the method
    /// must take none.
    /// </summary>
    static void Menu(MonoBehaviour target, string item)
    {
        target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Single(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item).Invoke(target, null);
    }

    /// <summary>
    /// Console.Error is put back in finally, so a throwing action still leaves the real error
    /// stream in place for later tests.
    /// </summary>
    static string Logged(Action action)
    {
        TextWriter log = Console.Error;
        StringWriter output = new StringWriter();
        Console.SetError(output);
        try { action(); }
        finally { Console.SetError(log); }
        return output.ToString();
    }

    [Fact]
    public void TheGeneratorJoinsPiecesSavesTheLineAndLoadsItBack()
    {
        Pieces pieces = Scene();
        SubwayGenerator generator = new GameObject("Generator").AddComponent<SubwayGenerator>();
        generator.DATA = ScriptableObject.CreateInstance<SubwayData>();
        generator.destination = new GameObject("Line").transform;
        generator.americanTunnels = pieces.tunnels;
        generator.americanStations = new[] { pieces.station };
        generator.americanFinish = new[] { pieces.finish };
        UnityEngine.Random.InitState(3);

        generator.GenerateRandomLine("1", new[] { "A", "B", "C" });
        Transform line = generator.destination;
        // 19 nodes expected for three stations under seed 3, the first and last being the two
        // endlines.
        Assert.Equal(2 + 2 + 2 * 7 + 1, line.childCount);
        Assert.Equal("Endline 1", line.GetChild(0).name);
        Assert.Equal("Endline 2", line.GetChild(line.childCount - 1).name);
        // At least one node of the generated line must be placed reversed.
        Assert.Contains(true, Enumerable.Range(0, line.childCount).Select(i => line.GetChild(i).GetComponent<SubwayNode>().inversed));
        // Every node's ExitKey must lie within 0.01 of the next node's EnterKey, so pieces join
        // end to end.
        for (int i = 0; i < line.childCount - 1; i++)
            Assert.InRange(Vector3.Distance(line.GetChild(i).Find("ExitKey").position, line.GetChild(i + 1).Find("EnterKey").position), 0f, 0.01f);
        Assert.Equal(new[] { "A", "B", "C" }, line.GetComponentsInChildren<Station>().Select(s => s.name));

        generator.Save("1");
        SubwayData.LineInfo saved = generator.DATA["1"];
        Assert.Equal(line.childCount, saved.Nodes.Count);
        Assert.Equal(new[] { "A", "B", "C" }, saved.stations);
        // Save also links the nodes: node 1's next is node 2.
        Assert.Same(line.GetChild(2).GetComponent<SubwayNode>(), line.GetChild(1).GetComponent<SubwayNode>().next);

        // The names are changed before Load, so the reloaded stations carry X, Y, Z while node 10
        // keeps its saved position.
        generator.SetStations("1", new[] { "X", "Y", "Z" });
        Vector3 far = line.GetChild(10).position;
        generator.Load("1");
        Assert.Equal(saved.Nodes.Count, line.childCount);
        Assert.Equal(far, line.GetChild(10).position);
        Assert.Equal(new[] { "X", "Y", "Z" }, line.GetComponentsInChildren<Station>().Select(s => s.name));
        Assert.Same(line.GetChild(0).GetComponent<SubwayNode>(), generator.finish1);
    }

    [Fact]
    public void TheLocatorWalksTheRailsAndSavesTheirCentres()
    {
        Pieces pieces = Scene();
        SubwayNode tunnel = pieces.tunnels[0];
        // Only the first tunnel stays active, so the walk sees just its bed.
        foreach (SubwayNode other in pieces.tunnels.Skip(1).Concat(new[] { pieces.station, pieces.finish })) other.gameObject.SetActive(false);
        Locator locator = new GameObject("Locator").AddComponent<Locator>();
        // The locator starts off centre at x 0.3, y 1, yet every point comes out with |x| + |y| at
        // most 0.01, so Generate puts the points on the rail centre line.
        locator.transform.position = new Vector3(0.3f, 1, 0.5f);
        locator.target = tunnel.transform.Find("Bed").GetComponent<MeshCollider>();
        Menu(locator, "Generate");
        Vector3[] points = locator.GetDirectionals();
        Assert.Equal(600, points.Length);
        Assert.All(points, p => Assert.InRange(Math.Abs(p.x) + Math.Abs(p.y), 0f, 0.01f));
        Assert.Equal(599.5f, points[599].z, 3);

        Menu(locator, "SaveDirect");
        Menu(locator, "SaveRevers");
        Assert.Same(tunnel.data, locator.output);
        Assert.Equal(points, tunnel.data.DirectWayPoints);
        Assert.Equal(points, tunnel.data.ReversWayPoints);
        // The two paths must be separate arrays, or editing one would change the other.
        Assert.NotSame(tunnel.data.DirectWayPoints, tunnel.data.ReversWayPoints);
    }

    [Fact]
    public void TheWaypointFileReadsBackWhatWasWritten()
    {
        Pieces pieces = Scene();
        SubwayDataParser parser = new GameObject("Parser").AddComponent<SubwayDataParser>();
        parser.data = new[] { pieces.tunnels[0].data, pieces.station.data };
        parser.file = Path.Combine(Path.GetTempPath(), "subway-waypoints");
        Vector3[] direct = pieces.station.data.DirectWayPoints;
        Menu(parser, "Save Revers");
        // Empties the station's paths so that only Load WP can bring the points back.
        pieces.station.data.Write(new Vector3[0], new Vector3[0]);
        Menu(parser, "Load WP");
        Assert.Equal(direct, pieces.station.data.DirectWayPoints);
        Assert.Equal(direct.Reverse(), pieces.station.data.ReversWayPoints);
        // The tunnel's 241 points come back from the same file as the station's.
        Assert.Equal(241, pieces.tunnels[0].data.DirectWayPoints.Length);
    }

    [Fact]
    public void PrintDistTellsTheDistanceAndWhetherTheMeshIsShared()
    {
        Engine.Reset();
        PrintDist tool = new GameObject("Measure").AddComponent<PrintDist>();
        tool.t1 = new GameObject("A").transform;
        tool.t2 = new GameObject("B").transform;
        tool.t2.position = new Vector3(3, 4, 0);
        Mesh mesh = new Mesh();
        tool.t1.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
        tool.t2.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
        // t1 stays at the origin and t2 is at (3, 4, 0), so the distance is 5.
        Assert.Equal("5", Logged(() => Menu(tool, "PrintDistance")).Trim());
        // CheckMesh compares sharedMesh by instance: the same Mesh object prints True, and a new
        // Mesh prints False.
        Assert.Equal("True", Logged(() => Menu(tool, "CheckMesh")).Trim());
        tool.t2.GetComponent<MeshFilter>().sharedMesh = new Mesh();
        Assert.Equal("False", Logged(() => Menu(tool, "CheckMesh")).Trim());
    }

    [Fact]
    public void TheLevelLoaderKeepsTheMapAndLoadsTheGame()
    {
        Play.Launch();
        GameObject map = new GameObject("Map");
        GameObject loader = new GameObject("Loader");
        // The loader is kept inactive while LevelLoader is added, so Map is already set when the
        // component first runs on activation.
        loader.SetActive(false);
        loader.AddComponent<LevelLoader>().Map = map;
        loader.SetActive(true);
        Engine.Frame();
        Assert.Equal("Game", Engine.ActiveScene);
        // Map must outlive the scene change while the loader is destroyed; Unity's bool conversion
        // is false for a destroyed object.
        Assert.True(map);
        Assert.False(loader);
    }
}
