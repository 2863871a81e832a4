/*
 * Describes one station for both travel directions: each method takes a direct flag and uses
 * either the direct or the revers camera spot, passenger spots, stop sign or exit point. It also
 * finds the waypoint nearest the stop sign and spreads passengers over the platform spots.
 */
using UnityEngine;

public class Station : MonoBehaviour
{
	public string name;
	
	[Header ("Camera")]
	public Transform direct_cam_trans;
	public Transform revers_cam_trans;
	
	[Header ("Passangers")]
	public bool platform_at_right;
	public PassangerSpot[] direct_spots;
	public PassangerSpot[] revers_spots;
	public GameObject direct_stop;
	public GameObject revers_stop;

	[Header ("Exit points")]
	public GameObject direct_exit_point;
	public GameObject revers_exit_point;
	
	[Header ("Stop Signal")]
	public float stop_distance_offset = 3;
	
	
	public PassangerSpot[] GetPassangerSpots (bool direct)
	{
		return direct ? direct_spots : revers_spots;
	}
	
	public GameObject GetStopSign (bool direct)
	{
		return direct ? direct_stop : revers_stop;
	}
	
	public void GetExitPoint(bool direct)
	{
		// Returns nothing; the chosen exit transform is written to
		// MainController.Instance.currentGetOutPosition instead.
		MainController.Instance.currentGetOutPosition = direct ? direct_exit_point.transform : revers_exit_point.transform;
	}
	
	public Transform GetCameraSpot(bool direct)
	{
		return direct ? direct_cam_trans : revers_cam_trans;
	}
	
	public void ActivateStationCamera(bool direct, Transform camera)
	{
		// Parenting the camera and zeroing its local position and rotation snaps it onto the spot
		// and makes it follow that spot.
		camera.SetParent(direct ? direct_cam_trans : revers_cam_trans);
		camera.localPosition = Vector3.zero;
		camera.localEulerAngles = Vector3.zero;
	}
	
	/// <summary>
	/// Waypoints are converted from node space with TransformPoint before measuring; strict
	/// less-than keeps the first index on ties, and an empty array returns 0.
	/// </summary>
	public int NearestToStopWp (bool direct)
	{
		SubwayNode sn = GetComponent<SubwayNode>();
		
		Vector3[] wps = direct ? sn.WayPointDirect : sn.WayPointRevers;
			
		int i = 0;
		float min_dist = float.MaxValue;
		for (int j=0; j<wps.Length; j++)
		{
			float dist = Vector3.Distance(GetStopSign(direct).transform.position, transform.TransformPoint(wps[j]));
			if (dist < min_dist)
			{
				min_dist = dist;
				i = j;
			}
		}
		
		return i;
	}
	
	public void SetStopSignal (bool active, bool direct)
	{
		GameObject stop_sign = direct ? direct_stop : revers_stop;
		stop_sign.SetActive(active);
	}
	
	/// <summary>
	/// With no more passengers than spots, each of the first spots gets one. Otherwise each spot
	/// gets total/spots plus one from the remainder, so 7 passengers over 3 spots gives 3, 2 and 2.
	/// </summary>
	public void InitSpots (bool direct, int total_passangers)
	{
		PassangerSpot[] spots = GetPassangerSpots(direct);
		
		int N = total_passangers/spots.Length;
		int sum = 0;
		int i = 0;
		
		if (total_passangers <= spots.Length)
		{
			for (int j=0; j<total_passangers; j++)
			{
				spots[j].Init(1);
			}
		}
		else
		{
			while (sum <= total_passangers)
			{
				spots[i].Init(N + (i < total_passangers % spots.Length ? 1 : 0));
				sum+= spots[i].count;
				i++;
			
				if (i >= spots.Length) break;
			}
		}
	}
	
	public void GoToTrain (bool direct, MainTrain train)
	{
		PassangerSpot[] spots = GetPassangerSpots(direct);
		
		foreach (var s in spots)
		{
			if (s.count > 0)
				s.GoToTrain(train, Random.Range(0.4f, 0.8f), platform_at_right);
		}	
	}
	
	public void DoorsClosed (bool direct)
	{
		PassangerSpot[] spots = GetPassangerSpots(direct);
		
		foreach (var s in spots)
		{
			s.OnDoorsClosed();
		}	
	}
}
