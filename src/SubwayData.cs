/*
 * Asset describing saved subway lines. Each LineInfo holds a name, its station names in order and
 * one placement record per node, and lines are looked up by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SubwayData : ScriptableObject
{

    [System.Serializable]
    public class SubwayNodeGenerationData
    {
        public NodeType type;
        public int id;
        public bool inversed;
        public Vector3 position;
        public Vector3 rotation;
    }

    [System.Serializable]
    public class LineInfo
    {
        public string Name;
        public List<string> stations;
        public List<SubwayNodeGenerationData> Nodes;

        public int StationsCount
        {
            get
            {
                return stations.Count;
            }
        }
    }

    public List<LineInfo> Lines;
    public bool ContainLine(string name)
    {
        return Lines.Any(x => x.Name == name);
    }


    /// <summary>
    /// Both accessors use First, which throws when no line has the given name, so check ContainLine
    /// first. The setter replaces the existing entry at the same index.
    /// </summary>
    public LineInfo this[string key]
    {
        get
        {
            return Lines.First(x => x.Name == key);
        }
        set
        {
            LineInfo line_info = Lines.First(x => x.Name == key);
            Lines[Lines.IndexOf(line_info)] = value;
        }
    }
}
