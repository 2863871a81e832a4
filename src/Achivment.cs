/*
 * Declares a class with only an empty parameterless constructor and no state.
 */
using UnityEngine;

public class Achivment {

	public Achivment ()
	{
		
	}

	
}
