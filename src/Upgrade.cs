/*
 * Holds price and value tables for one upgrade; Value reads the entry at the current level.
 */
using UnityEngine;

public class Upgrade  
{
	public int[] prices;
	public float[] values;

	public int level;

	public float Value
	{
		get {return values[level];}
	}
}
