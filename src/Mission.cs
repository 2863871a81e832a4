/*
 * Holds one mission's start and finish station names, its reward and flags for optional challenges
 * and conditions; the constructor sets only the stations and the reward.
 */
using UnityEngine;

public class Mission
{
	public string station_start;
	public string station_finish;

	public int reward;

	// тильки доїхати
	public bool just_reach;
	public bool distance_before_station;
	public bool max_speed_challenge;
	public float max_speed;
	public bool time_limit_challenge;
	public float time_limit;
	public bool can_ignore_stations;
	
	public bool freeride;

	public bool is_freight_train;

	public bool night;

	public bool rain;

	public bool without_stops;

	public Mission (string start, string end, int reward)
	{
		station_start = start;
		station_finish = end;
		this.reward = reward;
	}
}
