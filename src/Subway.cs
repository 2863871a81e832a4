/*
 * Collects every SubwayNode under this object on Start and holds a direction flag.
 */
using UnityEngine;

public class Subway : MonoBehaviour
{
	SubwayNode[] nodes;
	
	public bool direct = true;
	
	public void Start ()
	{
		nodes = transform.GetComponentsInChildren<SubwayNode>();
		
	}
}
