using UnityEngine;

public class SubwayDataParser : MonoBehaviour
{

    public RailData[] data;
    public string file = "data_json";

    [ContextMenu("Save Revers")]
    void Save()
    {
    }

    [ContextMenu("Load WP")]
    void Load()
    {
    }
}
