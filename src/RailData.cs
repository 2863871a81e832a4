/*
 * Asset holding a rail's waypoints for both travel directions; Write stores independent copies of
 * the given arrays.
 */
using UnityEngine;

public class RailData : ScriptableObject
{
    public Vector3[] DirectWayPoints;
    public Vector3[] ReversWayPoints;
    public float way_length;
    public string log;

    public void Write(Vector3[] Dir, Vector3[] Rev)
    {
        DirectWayPoints = (Vector3[])Dir.Clone();
        ReversWayPoints = (Vector3[])Rev.Clone();
    }


}
