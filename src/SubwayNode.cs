/*
 * Links a rail piece into a chain of nodes through next and prev and exposes its waypoints by
 * direction; it also runs in edit mode.
 */
using UnityEngine;


[ExecuteInEditMode]
public class SubwayNode : MonoBehaviour 
{
	public RailData data;
	public NodeType type;
	public GameObject source;
	public SubwayNode next;
	public SubwayNode prev;
	
	public bool inversed;
	
	public bool DrawLines;
	
	public Vector3[] WayPointDirect
	{
		// When inversed is set, each property returns the other stored array.
		get {return inversed? data.ReversWayPoints : data.DirectWayPoints; }
	}
	
	public Vector3[] WayPointRevers
	{
		get {return inversed? data.DirectWayPoints : data.ReversWayPoints; }
	}
	
	public int DirectWaypointsCount
	{
		get {return data.DirectWayPoints.Length; }
	}
	
	void Update ()
	{
		
	}
}
