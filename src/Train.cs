/*
 * One car in a chain linked through next and prev, with door, enter and spawn points and an
 * optional cabin that is hidden on Awake. Move puts each car at the backward point of the car
 * ahead and recurses through prev.
 */
using UnityEngine;

public class Train : MonoBehaviour 
{
	public Transform[] left_doors;
	public Transform[] right_doors;
	
	public Transform forward;
	public Transform backward;
	public Transform look_transform;
	

	public Train next;
	public Train prev;

	public bool cargo;


	[Header ("For get in-out")]
	public Transform[] inner_spawn_points;
	public Transform[] direct_enter_points;
	public Transform[] revers_enter_points;

	public Vector3 out_spawn_point;

	[Header("Cabine")]
	public GameObject cabin;
	public Transform cabinLookPoint;
	public float rotation_speed = 0.01f;

	void Awake ()
	{
		if (cabin == null) return;

		cabin.GetComponent<Renderer>().enabled = false;
		cabin.GetComponent<MeshCollider>().enabled = false;

		// The cabin's first child becomes the look point, so the cabin needs at least one child.
		cabinLookPoint = cabin.transform.GetChild(0);
	}

	public Transform[] GetDoors (bool is_right)
	{
		return is_right ? right_doors : left_doors;
	}



	public virtual void Move(float move_speed, Transform target)
	{
		if (next != null)
		{
			transform.position = next.backward.position;
			transform.LookAt(next.look_transform);
		}
		
		if (prev != null)
		{
			prev.Move(move_speed, backward);
		}
	}

	void OnDrawGizmos ()
	{
	}
}
