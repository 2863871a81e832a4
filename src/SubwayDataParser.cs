/*
 * Moves rail waypoints between RailData assets and a JSON file named file plus ".json". Save wraps
 * each asset's two arrays in serializable classes, because JsonUtility needs an object at the top
 * level. Load writes the arrays back into the assets by matching array index.
 */
using System.IO;
using UnityEngine;

public class SubwayDataParser : MonoBehaviour
{

    public RailData[] data;
    public string file = "data_json";

    [System.Serializable]
    public class RailPoints
    {
        public Vector3[] DirectWayPoints;
        public Vector3[] ReversWayPoints;
    }

    [System.Serializable]
    public class WayPointsFile
    {
        public RailPoints[] rails;
    }

    [ContextMenu("Save Revers")]
    void Save()
    {
        WayPointsFile points = new WayPointsFile();
        points.rails = new RailPoints[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            points.rails[i] = new RailPoints() { DirectWayPoints = data[i].DirectWayPoints, ReversWayPoints = data[i].ReversWayPoints };
        }
        File.WriteAllText(file + ".json", JsonUtility.ToJson(points));
    }

    [ContextMenu("Load WP")]
    void Load()
    {
        // The file must list at least data.Length rails, in the same order as data, or indexing
        // rails[i] throws.
        WayPointsFile points = JsonUtility.FromJson<WayPointsFile>(File.ReadAllText(file + ".json"));
        for (int i = 0; i < data.Length; i++)
        {
            data[i].Write(points.rails[i].DirectWayPoints, points.rails[i].ReversWayPoints);
        }
    }
}
