/*
 * Tracks a subway ride against its mission and decides when the player wins or loses. Init picks
 * the mission, which is a stored level, or, when CurrentLevel is not positive, a free ride between
 * the line's first and last stations. It also works out the travel direction and start node, and
 * in free ride hooks up semaphore and speed-limit penalties. OnUpdate records top speed and counts
 * down the free-ride timers. The station callbacks share not_stoped_at_station_yet and
 * sign_skiped_this_station, and OnLeaveStation resets both for the next station. In free ride,
 * penalties drain gold, and reaching zero ends the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEvents : MonoBehaviour {
	/// <summary>
	/// True until the train stops at the current station; leaving or skipping while it is true
	/// costs gold in free ride, or loses unless can_ignore_stations.
	/// </summary>
	bool not_stoped_at_station_yet = true;
	bool first_node = true;

	// ***********************************************************
	public Semaphore semaphore;
	public SpeedLimit speed_limit;
	public MoneyIndicator money;
	public Penalty penalty;
	public Timer timer;
	public GameObject some_train;
	public GameObject Tunnels;

	public AchievUnlocked achiev_screen;		
	

	// ***********************************************************
	public Sprite speed_lover_spr;		//Просто езжай
	public Sprite careful_driver_spr;	//Без ошибок
	public Sprite money_maker_spr;		//Кошелек полон
	public Sprite on_target_spr;		//Вовремя
	public Sprite station_collector_spr;//'Я колекционер'
	/// <summary>
	/// Highest MC.kmh seen during the ride, compared with mission.max_speed when stopping at the
	/// finish.
	/// </summary>
	float max_speed_reached = 0;

	// ***********************************************************
	float time_to_next_semaphore;
	float time_to_next_speed_limit;
	// ***********************************************************
	Mission mission;
	/// <summary>
	/// True when the finish station comes before the start station among the subway's children.
	/// </summary>
	bool revers_mission = false;
	SubwayNode start_node;
	Transform subway;

	public bool sign_skiped_this_station = false;
	bool miss_stop_on_station = false;
	public Image cabine;
	public Sprite cab1, cab2;

	public bool onStation = false;

	MainController MC;
	System.Action win_method, lose_method;

	public void Init(Transform subway, SubwayData.LineInfo line_info = null) {
		this.subway = subway;

		MC = MainController.Instance;
		win_method = MC.Win;
		lose_method = MC.Lose;
	
		if (StaticData.CurrentLevel > 0) {
			mission = StaticData.GetMission(StaticData.CurrentLevel);
		} else {
			// line_info must be non-null on this path.
			mission = new Mission(line_info.stations[0], line_info.stations[line_info.stations.Count-1], 0){freeride = true, distance_before_station = true};
		}

		Station start_station = null;
		// Children are scanned in order; reaching the finish before the start marks a reverse
		// trip. Example: children A, B, C with start C and finish A gives revers_mission true.
		for (var i = 0; i < subway.childCount; i++) {
			var st = subway.GetChild(i).GetComponent<Station>();
			if(st != null) {
				if(st.name == mission.station_finish) {
					revers_mission = start_station == null;
				}

				if(st.name == mission.station_start) start_station = st;
			}
		}
		Debug.Log(start_station);
		Debug.Log(start_station.GetComponent<SubwayNode>());
		start_node = start_station.GetComponent<SubwayNode>();
		// With distance_before_station the ride begins one node before the station in travel
		// direction: next when reversed, prev otherwise.
		start_node = mission.distance_before_station? (revers_mission? start_node.next : start_node.prev) : start_node;


		if (mission.time_limit_challenge) {
			timer.Init((int)mission.time_limit, lose_method);
		}

		if(mission.freeride) InitFreeRide();

		// Starting right at the station counts as having already stopped there.
		if(!mission.distance_before_station) not_stoped_at_station_yet = false;

		Tunnels.SetActive(StaticData.CurrentLine == 1);
	}

	void InitFreeRide() {
		money.gameObject.SetActive(mission.freeride);
		money.Money = StaticData.gold;
		time_to_next_semaphore = Random.Range(70, 110);
		time_to_next_speed_limit = Random.Range(0, 70);

		// Passing a semaphore hides it and rearms it for 40 to 100 seconds; only a red one costs
		// 30 gold.
		semaphore.OnOverlap += (bool is_red) => {
			semaphore.Hide();
			time_to_next_semaphore = Random.Range(40, 100);

			if(!is_red) return;
			AddGold(-30);
			penalty.Show("Semaphore Penalty", 30);
		};

		speed_limit.OnBrake += () => {
			AddGold(-30);
			penalty.Show("Speed Penalty", 30);
			speed_limit.Hide();
			time_to_next_speed_limit = Random.Range(10, 20);
		};
	}

	public Mission Mission {
		get { 
			return mission; 
		}
		set { 
			mission = value; 
		}
	}

	public bool ReversMission {
		get {
			return revers_mission;
		}
	}

	public SubwayNode StartNode {
		get { 
			return start_node;
		}
	}

	void FreeRideEvents() {
		if(!mission.freeride) return;

		if (time_to_next_semaphore > 0) time_to_next_semaphore -= Time.deltaTime;
		if (time_to_next_speed_limit > 0) time_to_next_speed_limit -= Time.deltaTime;
	}

	void FreeRideEventsOnNewNode(SubwayNode node) {
		if(!mission.freeride) return;
		if(node.type == NodeType.CollidingNode) return;

		if(time_to_next_semaphore <= 0 && !semaphore.Active) {
			// Places the semaphore at the node's last waypoint for the current direction.
			semaphore.transform.position = node.transform.TransformPoint(MC.revers? node.WayPointRevers[node.WayPointRevers.Length-1]: node.WayPointDirect[node.WayPointDirect.Length-1]);
			semaphore.Activate(MC.player.transform, Random.Range(40, 60));
		}

		// When the timer runs out, an active limit is hidden and rearmed for 180 to 240 seconds.
		// Otherwise a limit is shown only if this node and both neighbours are not colliding
		// nodes.
		if(time_to_next_speed_limit <= 0) {
			if(speed_limit.Active) {
				speed_limit.Hide();
				time_to_next_speed_limit = Random.Range(180, 240);
			} else if (node.type != NodeType.CollidingNode && node.prev.type != NodeType.CollidingNode && node.next.type != NodeType.CollidingNode) 
				speed_limit.Activate();
		}
	}

	public void OnUpdate() {
		if(MC.kmh > max_speed_reached) {
			max_speed_reached = MC.kmh;
		}
		FreeRideEvents();
	}

	public void MissStopOnStation() {
		miss_stop_on_station = true;
	}

	public void OnNextNode(SubwayNode node) {
		FreeRideEventsOnNewNode(node);

	}

	public void OnEnterStation(Station st) {
		miss_stop_on_station = false;
	}

	public void OnSignSkipped(Station st) {
		// Runs once per station until OnLeaveStation clears the flag.
		if(sign_skiped_this_station)
			return;

		sign_skiped_this_station = true;

		if (mission.just_reach && st.name == mission.station_finish && !mission.freeride) {
			win_method();

			return;
		}

		if (not_stoped_at_station_yet) {
			if (mission.just_reach && st.name == mission.station_finish) {
				win_method();
				return;
			}

			if(st.name == mission.station_finish && !mission.freeride) lose_method();

			if(mission.freeride) {
				AddGold(-40);
				penalty.Show("Station Penalty", 40);
				not_stoped_at_station_yet = false;
			} else if(!mission.can_ignore_stations) lose_method();
		}
	}

	public void OnLeaveStation(Station st) {
		onStation = false;
		MainController.Instance.getOutButton.gameObject.SetActive(false);

		// These missions win on leaving the finish, before any penalty check.
		if ((mission.just_reach || mission.freeride) && st.name == mission.station_finish) {
			win_method();
			return;
		}
		Debug.Log("LEAVE STATION");
		MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;

		if(st.name == mission.station_finish && !mission.freeride) lose_method();

		if(not_stoped_at_station_yet) {
			if(mission.freeride) {
				AddGold(-40);
				penalty.Show("Station Penalty", 40);
				not_stoped_at_station_yet = false;
			} else if(!mission.can_ignore_stations) lose_method();
		}

		// Resets the per-station state for the next station.
		not_stoped_at_station_yet = true;
		sign_skiped_this_station = false;
		first_node = false;
	}

	public void OnStopStation(Station st) {
		not_stoped_at_station_yet = false;
		onStation = true;

		if (StaticData.CurrentLevel == 0)
		{
			MainController.Instance.events.AddGold(50);
			MIBEVO_Show.Instance.ShowNow();
		}

		if(st.name == mission.station_finish) {
			// Stopping at the finish wins unless the speed challenge fails, e.g. max_speed 70 with
			// 65 reached loses.
			if(mission.max_speed_challenge && max_speed_reached < mission.max_speed){
				Debug.Log(mission.max_speed_challenge);
				Debug.Log(max_speed_reached);
				Debug.Log(mission.max_speed);

				lose_method();
				return;
			}
			win_method();
		}

		if (StaticData.CurrentLevel == 0)
		{
			Debug.Log("STOPPED");
			MainController.Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = true;
		}
	}

	public void AddGold(int val) {
		// Gold never drops below zero: 20 gold minus 30 gives 0.
		int currentGold = Mathf.Clamp(StaticData.gold + val, 0, int.MaxValue);
		StaticData.gold = currentGold;
		money.Money = currentGold;
		StaticData.Save();
		// Invoke finds Lose by name after one second, so renaming Lose breaks this call.
		if (currentGold == 0 && mission.freeride) Invoke("Lose", 1);
	}

	void Lose() {
		MC.lose_text.text = "OUT OF COINS";
		lose_method();
	}
}
