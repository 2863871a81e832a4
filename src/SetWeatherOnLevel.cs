/*
 * Sets rain intensity for the level half a second after Start: a story mission uses its stored
 * rain flag, and free ride uses a random roll.
 */
using UnityEngine;
using DigitalRuby.RainMaker;

public class SetWeatherOnLevel : MonoBehaviour 
{

	[SerializeField] private RainScript rain;

	public float[] rainIntensityOnLevel;

	private GameObject player;

	
	// Use this for initialization
	void Start () 
	{
		player = MainController.Instance.player.gameObject;
		Invoke("ChangeWeather", 0.5f);

	}


	void ChangeWeather()
	{
		Debug.Log("RAIN");

		Debug.Log(MainController.Instance);
		Debug.Log(MainController.Instance.events);
		Debug.Log(MainController.Instance.events.Mission);

		if (!MainController.Instance.events.Mission.freeride)

		{
			// The mission stored for StaticData.CurrentLevel decides the rain: a true flag gives
			// intensity 1 and a false flag gives 0.
			rain.RainIntensity = StaticData.GetMission(StaticData.CurrentLevel).rain ? 1 : 0;
		}
		else
		{
			int rn = Random.Range(0, 11);
			rain.RainIntensity = rn <= 3 ? 1 : 0;
			Debug.Log(rn);
		}
	}
}
