/*
 * Shows one upcoming station marker. AddStation places it at dist / multipler, OnTrainMove scrolls
 * it down, and Empty becomes true once its height falls below -offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour
{
    public RectTransform station;
    public Text label;

    public float offset = 100f, multipler = 500f;

    public bool Empty
    {
        get
        {
            return station.anchoredPosition.y < -offset;
        }
    }

    public void AddStation(float dist, string name)
    {
        Debug.Log("AddStation in minmap");
        station.anchoredPosition = new Vector2(station.anchoredPosition.x, dist / multipler);
        label.text = name;
    }

    public void OnTrainMove(float motion)
    {
        if (Empty)
            return;

        // Dividing by multipler means 500 units of travel move the marker by one unit.
        station.anchoredPosition += Vector2.down * (motion / multipler);
    }
}
