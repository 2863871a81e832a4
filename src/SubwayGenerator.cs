/*
 * Builds subway lines in the editor from prefab track pieces placed as children of destination.
 * Add instantiates a piece and aligns its EnterKey onto the previous piece's ExitKey, optionally
 * reversed. GenerateRandomLine chains tunnels and stations this way, and Finilize caps both ends
 * with finish pieces. Save records every child in hierarchy order into the SubwayData asset, and
 * Load rebuilds the same children. SetupSetting must pick the line's piece set before Add or Load,
 * and LinkNodes wires next and prev by sibling order.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SubwayGenerator : MonoBehaviour
{
    public SubwayData DATA;
    /// <summary>
    /// The active piece set used by Add, Load and archive. SetupSetting overwrites these from one
    /// of the regional sets below.
    /// </summary>
    public SubwayNode[] tunnels;
    public SubwayNode[] stations;
    public SubwayNode finish;
    public Transform destination;

    [Header("America")]
    public SubwayNode[] americanTunnels;
    public SubwayNode[] americanStations;
    public SubwayNode[] americanFinish;
    [Header("Germany")]
    public SubwayNode[] germanyTunnels;
    public SubwayNode[] germanyStations;
    public SubwayNode[] germanyFinish;
    [Header("England")]
    public SubwayNode[] englandTunnels;
    public SubwayNode[] englandStations;
    public SubwayNode[] englandFinish;

    [HideInInspector]
    public int id_to_add;

    [HideInInspector]
    public List<SubwayNode> subway;

    /// <summary>
    /// End caps: finish1 is the first child of destination and finish2 the last, once Finilize or
    /// Load has run.
    /// </summary>
    [HideInInspector]
    public SubwayNode finish1, finish2;

    public bool Finilized
    {
        get { return finish1 != null && finish2 != null; }
    }

    /// <summary>
    /// id is 1-based into source. Returns the placed node. The first node of a line sits at
    /// destination's local origin; each later node attaches to the exit of the last node in subway.
    /// </summary>
    public SubwayNode Add(int id, bool invers, SubwayNode[] source)
    {
        if (subway == null || subway.Count == 0)
        {
            subway = new List<SubwayNode>();
            subway.Add(Create(id - 1, source));
            subway[0].gameObject.name = "Node " + subway.Count;
            subway[0].transform.localPosition = Vector3.zero;
            return subway[0];
        }
        SubwayNode next = Create(id - 1, source);
        Transform my_exit = subway[subway.Count - 1].transform.FindChild("ExitKey");
        Transform next_enter;
        if (invers)
        {
            Transform enter = next.transform.FindChild("EnterKey");
            Transform exit = next.transform.FindChild("ExitKey");
            next.inversed = true;

            //enter <> exit
            Vector3 temp = exit.position;
            Vector3 temp2 = exit.eulerAngles;
            exit.position = enter.position;
            exit.eulerAngles = enter.eulerAngles + new Vector3(0, 180, 0);
            enter.position = temp;
            enter.eulerAngles = temp2 + new Vector3(0, 180, 0);

            next_enter = enter;
        }
        else
        {
            next_enter = next.transform.FindChild("EnterKey");
        }
        // Alignment rotates the new piece by the angle difference between the two keys and moves
        // its pivot onto the previous exit. It then translates, in the piece's own space, by minus
        // the key's local offset, so the entry key rather than the pivot lands on the exit.
        Vector3 rot = my_exit.eulerAngles - next_enter.eulerAngles;
        Vector3 loc = next_enter.localPosition;
        next.transform.eulerAngles += rot;
        next.transform.position = my_exit.position;
        next.transform.Translate(-loc);
        subway.Add(next);
        // Names follow list position; for example, the third node becomes "Node 3".
        next.gameObject.name = "Node " + subway.Count;


        return next;
    }

    private SubwayNode Create(int id, SubwayNode[] source)
    {
        // Works on a copy of the template. SetActive(true) is needed because the copy keeps the
        // template's active state.
        GameObject to_instantiate = Instantiate(source[id].gameObject);
        to_instantiate.transform.SetParent(destination);
        to_instantiate.SetActive(true);
        return to_instantiate.GetComponent<SubwayNode>();
    }

    public void Finilize()
    {
        // Needs at least one node in subway. Both caps come from the single finish template,
        // wrapped in an array so Create can be reused.
        SubwayNode _finish1 = Create(0, new SubwayNode[] { finish });
        SubwayNode _finish2 = Create(0, new SubwayNode[] { finish });

        // Moving the first cap to sibling index 0 puts it before the first node, so hierarchy
        // order matches track order for LinkNodes, Save and Load.
        _finish1.transform.SetSiblingIndex(0);

        Transform my_enter = subway[0].transform.FindChild("EnterKey");
        // The first cap is joined backwards: its ExitKey is aligned onto the first node's
        // EnterKey.
        Transform pos = _finish1.transform.FindChild("ExitKey");
        Vector3 rot = my_enter.eulerAngles - pos.eulerAngles;
        Vector3 loc = pos.localPosition;
        _finish1.transform.eulerAngles += rot;
        _finish1.transform.position = my_enter.position;
        _finish1.transform.Translate(-loc);
        finish1 = _finish1;
        finish1.gameObject.name = "Endline 1";

        my_enter = subway[subway.Count - 1].transform.FindChild("ExitKey");
        // The second cap's EnterKey is aligned onto the last node's ExitKey, the same way Add
        // joins pieces.
        pos = _finish2.transform.FindChild("EnterKey");
        rot = my_enter.eulerAngles - pos.eulerAngles;
        loc = pos.localPosition;
        _finish2.transform.eulerAngles += rot;
        _finish2.transform.position = my_enter.position;
        _finish2.transform.Translate(-loc);
        finish2 = _finish2;
        finish2.gameObject.name = "Endline 2";

    }

    private void CheckCurrentLine()
    {

    }

    private void SetupSetting(string line_name)
    {
        // Line names "1", "2" and "3" select the American, German and English sets, each using its
        // set's first finish. Any other name leaves the current set unchanged.
        switch (line_name)
        {
            case "1":
                tunnels = americanTunnels;
                stations = americanStations;
                finish = americanFinish[0];
                break;
            case "2":
                tunnels = germanyTunnels;
                stations = germanyStations;
                finish = germanyFinish[0];
                break;
            case "3":
                tunnels = englandTunnels;
                stations = englandStations;
                finish = englandFinish[0];
                break;
            default: break;
        }
    }

    public void GenerateRandomLine(string line_name, string[] station_names)
    {
        Clear();
        SetupSetting(line_name);
        // The layout is tunnel 4, the first station, then six random tunnels and one random
        // station for each further station, then tunnel 4 and the caps. For example, three station
        // names give 1 + 1 + 2 × 7 + 1 = 17 nodes plus 2 caps.
        Add(4, false, tunnels);
        Station st = Add(1, false, stations).GetComponent<Station>();
        // station_names must hold at least one name.
        st.name = station_names[0];
        for (int i = 0; i < station_names.Length - 1; i++)
        {
            // Random.Range with ints returns 1..Length, which Add turns into a valid 0-based
            // index. Each tunnel is reversed with roughly even chance; stations never are.
            Add(Random.Range(1, tunnels.Length + 1), Random.value > 0.5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > 0.5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > 0.5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > 0.5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > 0.5f, tunnels);
            Add(Random.Range(1, tunnels.Length + 1), Random.value > 0.5f, tunnels);
            st = Add(Random.Range(1, stations.Length + 1), false, stations).GetComponent<Station>();
            st.name = station_names[i + 1];
        }
        Add(4, false, tunnels);
        Finilize();

    }

    public void Clear()
    {
        // DestroyImmediate removes the child at once, so childCount shrinks and the loop ends. A
        // deferred Destroy would leave childCount unchanged and the loop would never finish.
        while (destination.childCount > 0)
        {
            DestroyImmediate(destination.GetChild(0).gameObject);
        }
        subway = null;
    }

    /// <summary>
    /// Overwrites the named line's records, or creates the line, from the current children of
    /// destination in sibling order, finish caps included.
    /// </summary>
    public void Save(string line_name)
    {
        SubwayData.LineInfo line_info;
        if (DATA.ContainLine(line_name))
        {
            line_info = DATA[line_name];
        }
        else
        {
            line_info = new SubwayData.LineInfo();
            line_info.Name = line_name;
            DATA.Lines.Add(line_info);
        }
        line_info.Nodes = new List<SubwayData.SubwayNodeGenerationData>();
        line_info.stations = new List<string>();
        // Every child gets a node record. Station children also add their name, so stations keeps
        // the order in which Load consumes it.
        for (int i = 0; i < destination.childCount; i++)
        {
            SubwayNode node = destination.GetChild(i).GetComponent<SubwayNode>();
            line_info.Nodes.Add(archive(node));
            if (node.type == NodeType.Station)

            {
                Debug.Log(node);
                Debug.Log(node.GetComponent<Station>().name);
                line_info.stations.Add(node.GetComponent<Station>().name);
            }
        }
        LinkNodes();
    }

    /// <summary>
    /// id is 1-based into DATA.Lines.
    /// </summary>
    public void Load(int id)
    {
        Load(DATA.Lines[id - 1].Name);
    }

    public void Load(string line_name)
    {
        // The piece set is chosen before the records are read, because their ids index into it.
        Clear();
        SetupSetting(line_name);
        SubwayData.LineInfo line_info = DATA[line_name];
        subway = new List<SubwayNode>();
        int st = -1;
        for (int i = 0; i < line_info.Nodes.Count; i++)
        {
            GameObject to_instantiate = null;
            switch (line_info.Nodes[i].type)
            {
                case NodeType.Station:
                    // Stored ids are 0-based indices that archive made into the same set. A finish
                    // record always uses the current finish template.
                    to_instantiate = stations[line_info.Nodes[i].id].gameObject;
                    break;
                case NodeType.Tunnel:
                    to_instantiate = tunnels[line_info.Nodes[i].id].gameObject;
                    break;
                case NodeType.Finish:
                    to_instantiate = finish.gameObject;
                    break;
                default: break;
            }
            GameObject go = Instantiate(to_instantiate);
            SubwayNode sn_script = go.GetComponent<SubwayNode>();
            go.name = sn_script.type.ToString() + " " + (i + 1);
            go.transform.SetParent(destination);
            // Records hold world position and rotation, so they are applied after parenting.
            go.transform.position = line_info.Nodes[i].position;
            go.transform.eulerAngles = line_info.Nodes[i].rotation;
            sn_script.inversed = line_info.Nodes[i].inversed;
            go.SetActive(true);
            if (sn_script.type == NodeType.Station)
            {
                // st starts at -1 and is incremented before use, so the first station gets
                // stations[0], the next stations[1], and so on.
                sn_script.GetComponent<Station>().name = (line_info.stations[++st]);
            }
            // The first record becomes finish1, the last finish2, and the rest go into subway,
            // matching the order that Finilize and Save produce.
            if (i == 0)
            {
                finish1 = sn_script;
            }
            else if (i == line_info.Nodes.Count - 1)
            {
                finish2 = sn_script;
            }
            else
            {
                subway.Add(sn_script);
            }
        }
        LinkNodes();
    }

    /// <summary>
    /// Turns a placed node into a record. The prefab index is found by comparing the node's
    /// RailData reference with each template's; the last match wins, and 0 is kept when none
    /// matches.
    /// </summary>
    private SubwayData.SubwayNodeGenerationData archive(SubwayNode node)
    {
        SubwayData.SubwayNodeGenerationData data = new SubwayData.SubwayNodeGenerationData();
        data.type = node.type;
        data.inversed = node.inversed;
        data.position = node.transform.position;
        data.rotation = node.transform.eulerAngles;
        switch (data.type)
        {
            case NodeType.Station:
                for (int i = 0; i < stations.Length; i++)
                {
                    if (stations[i].data == node.data)
                    {
                        data.id = i;
                    }
                }
                break;
            case NodeType.Tunnel:
                for (int i = 0; i < tunnels.Length; i++)
                {
                    if (tunnels[i].data == node.data)
                    {
                        data.id = i;
                    }
                }
                break;
            case NodeType.Finish:
                data.id = 0;
                break;
            default: break;
        }
        return data;
    }

    // set links for nodes ( next / prev )
    public void LinkNodes()
    {
        // Interior children link to their two siblings. Each end node has one neighbour, used as
        // both next and prev, so destination needs at least two children.
        for (int i = 1; i < destination.childCount - 1; i++)
        {
            SubwayNode node = destination.GetChild(i).GetComponent<SubwayNode>();
            node.next = destination.GetChild(i + 1).GetComponent<SubwayNode>();
            node.prev = destination.GetChild(i - 1).GetComponent<SubwayNode>();
        }

        SubwayNode first = destination.GetChild(0).GetComponent<SubwayNode>();
        first.next = first.prev = destination.GetChild(1).GetComponent<SubwayNode>();

        SubwayNode last = destination.GetChild(destination.childCount - 1).GetComponent<SubwayNode>();
        last.next = last.prev = destination.GetChild(destination.childCount - 2).GetComponent<SubwayNode>();
    }

    /// <summary>
    /// Replaces the station names of an existing line in place; a missing line makes the indexer
    /// throw.
    /// </summary>
    public void SetStations(string line, string[] stations)
    {
        DATA[line].stations.Clear();
        DATA[line].stations.AddRange(stations);
    }
}
