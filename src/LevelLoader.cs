/*
 * On start, keeps the Map object across scene loads and then loads the Game scene.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
	public GameObject Map;

	private void Start () 
	{
		DontDestroyOnLoad(Map);
		Application.LoadLevel("Game");
	}
	
}
