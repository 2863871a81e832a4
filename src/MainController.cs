/*
 * Runs one play session in which a train moves along a chain of subway nodes. Each physics step,
 * FixedUpdate turns throttle and brake into move_speed, checks the station stop, moves the train
 * toward the waypoint target t2, and then updates the gauges, sounds and camera. SelectNextWP and
 * LastWPInNode walk through the waypoints and hand over to the next node, and they raise station
 * events on events. The fields node, ind, revers and station_now are shared by all of these steps,
 * and InitTrain must set them before the first step. UI buttons call the public methods for doors,
 * direction, cameras and level flow, and Win and Lose end a run by saving and pausing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;

public class MainController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. MainTrain and this class's own coroutines reach the controller through it.
    /// </summary>
    public static MainController Instance;
	public static float base_speed = 60f;
    /// <summary>
    /// Turns internal speed units into the km/h that is shown: kmh is move_speed times this value.
    /// Start caps max_speed at 155 / kmh_mul (about 103.3), so the speedometer tops out at 155.
    /// </summary>
    public static float kmh_mul = 1.5f;

    [Header("For get in-out")]
    public GameObject[] trainUi;
    public Transform currentGetOutPosition;
    public GameObject fpsController;
    [Header("Test")]
    public bool test = false;
    public SubwayNode test_start;
    [Header("Main")]
    public MainTrain player;
    /// <summary>
    /// When true, the code uses WayPointRevers and the prev links instead of WayPointDirect and
    /// next. LastWPInNode flips it at a Finish node.
    /// </summary>
    public bool revers;
    /// <summary>
    /// t1 is the waypoint just passed and t2 is the current target. SelectNextWP points t2 from t1,
    /// so t2's rotation is the heading the camera turns toward.
    /// </summary>
    public Transform t1, t2, subway;
    public GameEvents events;
    public SubwayGenerator generator;
    public bool onFoot;
    /// <summary>
    /// max_speed_delta is the base speed change per step and scales both speed curves and the
    /// tachometer. Start multiplies it, max_speed and brake_forece_multipler by the selected
    /// train's values, and CalkulateSpeed recomputes check_dist every step.
    /// </summary>
    public float max_speed_delta = 1f,
        brake_forece_multipler = 3.0f,
        move_speed = 1f, check_dist = 2f,
        max_speed = 60f, revers_speed_devider = 3f,
        max_brake_speed = 80f;
    [Header("Motion")]
    public AnimationCurve spd_plus_delta;
    public AnimationCurve spd_minus_delta;
    [Header("UI")]
    public Image cabine;
    public Mesurer tahometre, speedometre;
    public SwitchButton revers_direction;
    public Minimap minmap;
    public GameObject win_screen, lose_screen, new_line_screen;
    public Text win_reward, lose_text;
    public Tutorial tutor;
    public ToggleButton doors_button, doors_button_hardcore;
    public GameObject loading_screen;
    public Button getOutButton;

    [Header("Custom")]
    public Light[] lights;
    public Light global_light;
    private bool lights_on = true;
    public LayerMask light_on_mask, light_off_mask;
    /// <summary>
    /// Index 0 is the default view. MainTrain.Init replaces index 3 with the cabin look point, and
    /// PlayerStopedOnStation appends a station spot that CheckStopOnStation removes again.
    /// </summary>
    public List<Transform> camera_positions;
    public Camera cam;
    /// <summary>
    /// Both are set from the sliders. Their difference is the throttle, and a negative difference
    /// means extra braking.
    /// </summary>
    private float target_speed, brake_speed;
    /// <summary>
    /// Reverse gear. It can only change while the train is standing still (see ChangeDirection).
    /// </summary>
    private bool move_back;
    private float prev_move_speed;
    /// <summary>
    /// After SelectNextWP, this is the index of t2 in the current node's waypoint array.
    /// </summary>
    private int ind;
    /// <summary>
    /// Set by PlayerStopedOnStation and cleared by CheckStopOnStation as soon as the train moves
    /// again.
    /// </summary>
    private bool stop_on_station;
    private Station station_now;
    private int cam_pos_id = 0;
    private SubwayNode node;
    public GameObject some_train;
    private bool doors_were_closed_on_this_station;
    /// <summary>
    /// Recomputed every step from speed. It is used as both the slerp rate and the yaw threshold of
    /// the camera.
    /// </summary>
    private float calculated_rotate_speed;
    private bool pause;
    public bool doorsOpen = false;

	public string URL;
    [Header("Sound")]
	public SoundController snd_controller;
	public AudioSource brakes_snd;
    public AudioSource train_snd;

    [Header("Controls")]
    public GameObject arcadeControls;
    public GameObject hardcoreControls;

    void Awake()
    {
        Instance = this;
    }

    public MainTrain mainTrain;
    [SerializeField] private MouseLook m_MouseLook;
    /// <summary>
    /// Equals 3 only while the free cabin view is active. FreeCabinCamUpdate applies mouse look
    /// only in that case.
    /// </summary>
    private int camId;


    void Start()
    {
        // StaticData must be initialised before anything below reads the current line, the
        // selected train or upgrades.
        StaticData.Init();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        revers_direction.OnClick += this.ChangeDirection;
        doors_button.OnClick += OpenDoors;
        doors_button_hardcore.OnClick += OpenDoors;

        // The line must be loaded first, because events.Init reads generator.DATA.Lines with a
        // 1-based line number.
        generator.Load(StaticData.CurrentLine);

        // The test run skips mission setup: it uses an empty mission that allows ignoring
        // stations, and it starts from test_start.
        if (test)
        {
            events.Mission = new Mission("", "", 0);
            events.Mission.can_ignore_stations = true;

            InitTrain(test_start);
        }
        else
        {
            Debug.Log(StaticData.CurrentLine);

            events.Init(subway, generator.DATA.Lines[StaticData.CurrentLine - 1]);
            this.revers = events.ReversMission;

            node = events.StartNode;
            InitTrain(events.StartNode);
        }

        // Only the train's base value is applied here, because SpdPlusDelta applies the engine
        // upgrade percentage on every step. For example, with max_speed 60, base value 1.2 and a
        // 25% upgrade, max_speed becomes 60 * 1.2 * 1.25 = 90, which is under the 103.3 cap.
        max_speed_delta *= StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Engine];
        max_speed = Mathf.Clamp(max_speed * StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Engine] * (1f + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].Value / 100f), 0f, 155f / MainController.kmh_mul);
        brake_forece_multipler *= StaticData.trains[StaticData.SelectedTrain].base_val[UpgradeType.Brakes] * (1f + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Brakes].Value / 100f);

        // The session starts paused. FixedUpdate does nothing until Resume is called.
        Pause();
        this.tutor.Init();

        HideUnusedNodes();

        // Invoke counts scaled time, so while the Pause above holds timeScale at 0 the call waits.
        Invoke("ShowAds", 2f);  

        if (!events.Mission.freeride)
        {
            if (StaticData.GetMission(StaticData.CurrentLevel).is_freight_train)
            {
                doors_button.gameObject.SetActive(false);
            }
            else
            {
                doors_button.gameObject.SetActive(true);
            }
        }

        // The stored controls setting defaults to 1, which selects the arcade controls. Any other
        // value selects the hardcore controls.
        if (PlayerPrefs.GetInt(StaticData.controls, 1) == 1)
        {
            arcadeControls.SetActive(true);
        }
        else
        {
            hardcoreControls.SetActive(true);
        }
    }

    void ShowAds()
    {
        MIBEVO_Show.Instance.ShowNow();
    }

    /// <summary>
    /// Deactivates every node under subway and then reactivates only the current node and its two
    /// neighbours. This requires node.prev and node.next to be non-null.
    /// </summary>
    void HideUnusedNodes()
    {
        for (int i = 0; i < subway.childCount; i++)
        {
            subway.GetChild(i).gameObject.SetActive(false);
        }

        node.gameObject.SetActive(true);
        node.prev.gameObject.SetActive(true);
        node.next.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the train at the start of start_node. If the node is a station, it also prepares the
    /// passenger spots with the capacity upgrade and shows the station on the minimap. If only the
    /// next node is a station, it prepares that node's spots but leaves station_now unset.
    /// </summary>
    void InitTrain(SubwayNode start_node)
    {
        node = start_node;
        ind = 0;

        Station station = node.GetComponent<Station>();
        if (station != null)
        {
            station_now = station;
            station_now.InitSpots(!revers, (int)StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].Value);
            minmap.AddStation(0f, station_now.name);
        }
        else if (NextNode.GetComponent<Station>() != null)
        {
            station = NextNode.GetComponent<Station>();

            station.InitSpots(!revers, (int)StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].Value);
        }

        // Unless the mission starts at a distance from the station, ind is moved forward to the
        // first waypoint within 5 units of the stop sign, so the train begins at its stopping
        // point.
        if (!events.Mission.distance_before_station)
        {
            if (station_now != null)
            {
                snd_controller.EnterStation();

                Transform station_transform = station_now.transform;

                Vector3[] points = revers
                    ? node.WayPointRevers
                    : node.WayPointDirect;

                while (ind < points.Length - 1 && Vector3.Distance(station_transform.TransformPoint(points[ind]),
                           station_now.GetStopSign(!revers).transform.position) > 5f)
                {
                    ind++;
                }
            }
        }
        

        // The waypoints are local to the node, so they are turned into world positions. ind + 1
        // must exist in the array.
        t1.position = node.transform.TransformPoint(revers
            ? node.WayPointRevers[ind]
            : node.WayPointDirect[ind]);
        t2.position = node.transform.TransformPoint(revers
            ? node.WayPointRevers[ind + 1]
            : node.WayPointDirect[ind + 1]);

        player.Init(t1, t2);
        // This moves t2 on and increments ind, so after it ind refers to t2.
        SelectNextWP();

        cam.transform.position = player.transform.position +
                                 Vector3.up * player.heigth;
        cam.transform.rotation = player.transform.rotation;
    }

    void FixedUpdate()
    {
        // Pause also sets timeScale to 0. This flag stops the step even if physics still ticks.
        if (this.pause) { return; } 

        // The order matters: speed is computed first, then the stop check, then motion, and gauges
        // and sounds read the new move_speed.
        CalkulateSpeed();
        CheckStopOnStation();
        Motion();
        Mesurers();
        DebugMethod();
        Sounds();
        CameraUpdate();

        if (!test) events.OnUpdate();
        
        FreeCabinCamUpdate();
    }

    void FreeCabinCamUpdate()
    {
        if (camId == 3)
        {
            m_MouseLook.LookRotation(mainTrain.prev.cabinLookPoint, cam.transform);    
        }
        
    }
    

    /// <summary>
    /// Works on the speed's magnitude and puts the sign back at the end, so move_speed is negative
    /// in reverse. Example: with target_speed 0, brake_speed 80, max_brake_speed 80 and a
    /// multiplier of 3, spd_destroyer is (1 + 1) * 3 = 6, which is taken off on top of the curve's
    /// deceleration.
    /// </summary>
    void CalkulateSpeed()
    {
        // Faster trains switch waypoints from further away. For example, speed 60 gives 3, and the
        // value is kept between 1 and 8.
        check_dist = Mathf.Clamp(move_speed / 20f, 1f, 8f);

        this.prev_move_speed = move_speed;
        float cur_speed = Mathf.Abs(move_speed);
        float target = Mathf.Clamp(target_speed - brake_speed, 0f, max_speed);

        float spd_destroyer = 0f;

        if (target_speed - brake_speed < 0f)
        {
            spd_destroyer = (1f + Mathf.Abs((target_speed - brake_speed) / max_brake_speed)) * brake_forece_multipler;
        }

        if (this.move_back)
        {
            // Reverse caps the target speed at one third. The fixed 3 here is separate from
            // revers_speed_devider, which divides acceleration.
            target /= 3f;
        }

        if (target > cur_speed)
        {
            float delta = SpdPlusDelta;

            if (this.move_back)
            {

                delta /= this.revers_speed_devider;
            }

            cur_speed += delta;


        }
        else
        {
            cur_speed -= SpdMinusDelta + spd_destroyer;
        }

        if (this.move_back)
        {
            cur_speed *= -1;
        }

        // Snaps a forward crawl below one step's delta to zero when there is no throttle.
        // Otherwise the train could creep or drift slightly negative.
        if (target == 0f && cur_speed < max_speed_delta && !this.move_back)
        {
            cur_speed = 0f;
        }

        this.move_speed = cur_speed;

        // Linear in speed. For example, with a minimum of 5, a maximum of 20 and half of
        // max_speed, the result is 15 * 0.5 + 5 = 12.5.
        calculated_rotate_speed = (player.max_cam_rotation_speed - player.min_cam_rotation_speed) * (move_speed / max_speed) + player.min_cam_rotation_speed;
    }

    void CameraUpdate()
    {
        // Only the default view follows the track, and it stays frozen while the train is stopped
        // at a station.
        if(!CameraIsDefault || stop_on_station)
        {
            return;
        }

        if(CameraIsDefault)
        {
            cam.transform.position = camera_positions[0].position;
        }
        
        // The camera turns toward t2 only while the yaw gap is larger than the rate value. This
        // avoids endless small corrections.
        if (Mathf.Abs(cam.transform.eulerAngles.y - t2.eulerAngles.y) > this.calculated_rotate_speed)
        {
            cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, t2.rotation,
                Time.deltaTime * calculated_rotate_speed);
        }
    }

    void Sounds()
    {
        // The brake sound starts above speed 20 with more than 60% brake and stops below speed 3
        // or under 50% brake. Between 50% and 60% it keeps its current state. Volume is set only
        // when the sound starts.
        if (move_speed > 20f && brake_speed > max_brake_speed * 0.6f)
        {
            if (!brakes_snd.isPlaying)
            {
                brakes_snd.Play();
                brakes_snd.volume = Mathf.Max(move_speed / max_speed, brake_speed / this.max_brake_speed);
            }
            
        }

        if (move_speed < 3f || brake_speed < max_brake_speed * 0.5f)
        {
            if (brakes_snd.isPlaying)
            {
                brakes_snd.Stop();
            }
        }

        // In reverse, move_speed is negative, so this branch also mutes the running sound.
        if (move_speed < 0.1f)
        {
            train_snd.volume = 0f;
        }
        else
        {
            train_snd.volume = 1f;
            train_snd.pitch = Mathf.Clamp(move_speed / max_speed, 0.6f, 1f);
        }
    }


    /// <summary>
    /// Moves the train by at most the distance to t2, so it never passes the target in one step.
    /// With a negative reverse speed, MoveTowards moves away from t2.
    /// </summary>
    void Motion()
    {
        if (Mathf.Abs(move_speed) <= 0.1f)
        {
            return;
        }

        Vector3 t = player.transform.position;
        float dist = Vector3.Distance(t, t2.position);
        player.Move(Mathf.Min(dist, move_speed * Time.deltaTime), t2);

        t.y = t2.position.y;

        // The target counts as reached when it is within check_dist or already behind the train
        // (local z <= 0).
        if (dist < check_dist || player.transform.InverseTransformPoint(t2.position).z <= 0f)
        {
            next_target();
        }
    }

    /// <summary>
    /// Waits three frames before hiding the cabin's mesh and collider.
    /// </summary>
    IEnumerator ResetCabin()
    {
        yield return null;
        yield return null;
        yield return null;

        Debug.Log("RESET CABIN");
        Debug.Log(mainTrain.prev.name);
        Debug.Log(mainTrain.prev.cabin.transform.GetChild(3).name);
        Debug.Log("RESET CABIN");
    
        Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
        Instance.mainTrain.prev.cabin.GetComponent<MeshRenderer>().enabled = false;
    }

    /// <summary>
    /// Only runs while the current node is a station. It ends a stop when the train moves off,
    /// reports a skipped sign or a stop outside the allowed distance, and starts a stop when the
    /// train stands within stop_distance_offset.
    /// </summary>
    void CheckStopOnStation()
    {
        if (node.type != NodeType.Station)
        {
            return;
        }

        if (stop_on_station && Mathf.Abs(move_speed) >= 0.1f)
        {
            stop_on_station = false;
            SwapCamera(0);
            // This removes the station spot that PlayerStopedOnStation appended. The camera is
            // switched back to index 0 first, so it is not left on the removed spot.
            camera_positions.RemoveAt(camera_positions.Count - 1);
            StartCoroutine(ResetCabin());
            
            getOutButton.gameObject.SetActive(false);
            return;
        }

        float dist = Vector3.Distance(player.transform.position, station_now.GetStopSign(!revers).transform.position);
        // OnSignSkipped and MissStopOnStation are called on every step in which their condition
        // holds, not just once.
        if (dist > station_now.stop_distance_offset)
        {
            if (player.transform.InverseTransformPoint(station_now.GetStopSign(!revers).transform.position).z < 0f)
            {
                events.OnSignSkipped(station_now);
            }
            else if (Mathf.Abs(move_speed) <= 0.1f)
            {
                events.MissStopOnStation();
            }
        }

        if (Mathf.Abs(move_speed) >= 0.1f)
        {
            return;
        }
        

        if (!stop_on_station && (dist < station_now.stop_distance_offset))
        {
            PlayerStopedOnStation();
        }
    }

    void PlayerStopedOnStation()
    {
        if(events.Mission.freeride)
        {
            Instance.getOutButton.gameObject.SetActive(true);
        }
        
        stop_on_station = true;
        // The station camera is appended as the last entry and selected, so CheckStopOnStation can
        // later remove it with RemoveAt(Count - 1).
        camera_positions.Add(station_now.GetCameraSpot(!revers));
        SwapCamera(camera_positions.Count - 1);
        station_now.GetStopSign(!revers).SetActive(false);

        events.OnStopStation(station_now);
    }

    void DebugMethod()
    {
        Debug.DrawLine(t1.position, t2.position, Color.yellow);
    }

    public float kmh
    {
        get
        {
            return move_speed * MainController.kmh_mul;
        }
    }

    bool CameraIsDefault
    {
        get
        {
            return cam_pos_id == 0;
        }
    }

    /// <summary>
    /// The tachometer shows this step's speed gain as a share of max_speed_delta. For example, a
    /// gain of 0.5 with max_speed_delta 1 and max_value 100 gives 50. With no gain, the needle
    /// falls by max_speed_delta per step until it is at or below 1.
    /// </summary>
    void Mesurers()
    {
        speedometre.Value = kmh;

        if (move_speed > prev_move_speed)
        {
            tahometre.Value = (move_speed - prev_move_speed) / max_speed_delta * tahometre.max_value;
        } else if (tahometre.Value > 1f)
        {
            tahometre.Value -= max_speed_delta;
        }

        if (minmap.Empty)
        {
            SubwayNode next_node = NextNode;

            // Once the next station is closer than 1450 units, the minimap marker is placed at 750
            // units.
            if (next_node.type == NodeType.Station)
            {
                if (Vector3.Distance(next_node.transform.position, player.transform.position) < 1450f)
                {
                    minmap.AddStation(750f, next_node.GetComponent<Station>().name);
                    
                }
            }
        }
        else
        {
            minmap.OnTrainMove(move_speed * Time.deltaTime);
        }
    }

    /// <summary>
    /// The acceleration per step is the curve value at the current speed share, times
    /// max_speed_delta and the engine upgrade factor. For example, 0.8 * 1.2 * 1.25 = 1.2.
    /// </summary>
    float SpdPlusDelta
    {
        get
        {
            return spd_plus_delta.Evaluate(Mathf.Abs(move_speed) / max_speed) * max_speed_delta * (1f + StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Engine].Value / 100f);
        }
    }

    float SpdMinusDelta
    {
        get
        {
            return spd_minus_delta.Evaluate(Mathf.Abs(move_speed) / max_speed) * max_speed_delta;
        }
    }

    public void OnPassangerEntered(Passenger man)
    {
        if (events.Mission.freeride)
        {
            events.AddGold(10);
        }

        man.Clear();
    }

    /// <summary>
    /// Runs some_train along the node on the waypoint array opposite to the player's direction, at
    /// 40 units per second, until it is within 10 units of the end. Then it moves the train to the
    /// world origin.
    /// </summary>
    IEnumerator StartRandomTrain(SubwayNode node_to_ride)
    {
        Vector3 start_local_pos = !revers
            ? node_to_ride.WayPointRevers[0]
            : node_to_ride.WayPointDirect[0];
        
        Vector3 end_local_pos = !revers
            ? node_to_ride.WayPointRevers[node_to_ride.WayPointRevers.Length - 1]
            : node_to_ride.WayPointDirect[node_to_ride.WayPointDirect.Length - 1];

        some_train.transform.SetParent(node_to_ride.transform);
        some_train.transform.localPosition = start_local_pos;
        some_train.transform.localRotation = Quaternion.LookRotation(end_local_pos - some_train.transform.localPosition);

        while (Vector3.Distance(some_train.transform.localPosition, end_local_pos) > 10f)
        {
            some_train.transform.localPosition = Vector3.MoveTowards(some_train.transform.localPosition,
                end_local_pos, 40f * Time.deltaTime);

            yield return null;
        }

        some_train.transform.position = Vector3.zero;
    }

    void next_target()
    {
        t1.position = t2.position;
        SelectNextWP();
    }

    /// <summary>
    /// Moves t2 to the next waypoint and crosses into the next node at the end of the array. With 5
    /// waypoints and ind 3, the check 4 &gt;= 4 hands over to LastWPInNode. A target already behind
    /// the train is skipped by recursing with ind increased.
    /// </summary>
    void SelectNextWP()
    {
        if (ind + 1 >= (revers ? node.WayPointRevers.Length - 1 : node.WayPointDirect.Length - 1))
        {
            LastWPInNode();
        }
        else
        {
            t2.position = node.transform.TransformPoint(revers
            ? node.WayPointRevers[ind + 1]
            : node.WayPointDirect[ind + 1]);
        }

        if (player.transform.InverseTransformPoint(t2.position).z <= 0f)
        {
            ind++;
            SelectNextWP();
            return;
        }

        // t2 faces along the segment from t1. The player is only slerped part of the way toward
        // that heading.
        t2.rotation = Quaternion.LookRotation(t2.position - t1.position);
        player.transform.rotation = Quaternion.Slerp(player.transform.rotation, t2.rotation,
            Time.deltaTime * calculated_rotate_speed);
        ind++;
    }

    SubwayNode NextNode
    {
        get
        {
            return (revers) ? node.prev : node.next;
        }
    }

    SubwayNode PrevNode
    {
        get
        {
            return (revers) ? node.next : node.prev;
        }
    }

    /// <summary>
    /// A Finish node flips revers before the node changes, so NextNode leads back the way the train
    /// came.
    /// </summary>
    void LastWPInNode()
    {
        if (node.type == NodeType.Finish)
        {
            revers = !revers;
        }

        node = NextNode;

        // The station callbacks run after node changes: entering when the new node is a station,
        // and leaving when the node just left was one.
        if (node.type == NodeType.Station)
        {
            StationReached();
        }
        else if (PrevNode.type == NodeType.Station)
        {
            LeaveStation();
        }

        // The station after this one gets its passenger spots prepared before the train arrives.
        SubwayNode next = NextNode;
        if (next.type == NodeType.Station)
        {
            next.GetComponent<Station>().InitSpots(!revers, (int)StaticData.Upgrades[StaticData.SelectedTrain][UpgradeType.Capacity].Value);
        }

        // Points t2 at waypoint 1 of the new node. The caller's ind++ then leaves ind at 1.
        ind = 0;
        t2.position = node.transform.TransformPoint(revers
            ? node.WayPointRevers[ind + 1]
            : node.WayPointDirect[ind + 1]);


        events.OnNextNode(node);

        HideUnusedNodes();

        if (node.data.log.Contains("some_train_enable"))
        {
            StartCoroutine(StartRandomTrain(node));
        }
    }

    void StationReached()
    {
        station_now = node.GetComponent<Station>();

        events.OnEnterStation(station_now);
        station_now.GetStopSign(!revers).SetActive(true);
        station_now.GetExitPoint(!revers);

        snd_controller.EnterStation();
    }

    /// <summary>
    /// Reports a skipped sign if the train passes without stopping near it, then clears station_now
    /// so door and stop handling see no station.
    /// </summary>
    void LeaveStation()
    {
        if (station_now == null)
        {
            return;
        }

        float dist = Vector3.Distance(player.transform.position,
            station_now.GetStopSign(!revers).transform.position);

        if (player.transform.InverseTransformPoint(station_now.GetStopSign(!revers).transform.position).z < 0f && dist > station_now.stop_distance_offset)
        {
            events.OnSignSkipped(station_now);
        }

        events.OnLeaveStation(station_now);

        doors_were_closed_on_this_station = false;
        station_now = null;

        snd_controller.LeaveStation();

        Instance.getOutButton.gameObject.SetActive(false);
    }

    public void Win()
    {
        events.achiev_screen.gameObject.SetActive(false);
        // In freeride, the method returns right away unless the current line is the last line and
        // below 8. In that case it goes on to save and pause without showing a reward.
        if (events.Mission.freeride)
        {
            if (StaticData.CurrentLine == StaticData.LastLine && StaticData.LastLine < 8)
            {
            }
            else
                return;
        }
        else
        {
            win_screen.SetActive(true);
            switch (StaticData.CurrentLine)
            {
                case 1:
                    if (StaticData.CurrentLevel == StaticData.LastUsLevel && StaticData.LastUsLevel < 10)
                    {
                        StaticData.LastUsLevel++;

                    }
                    else
                    {
                        StaticData.LastLine++;
                    }

                    break;

                case 2:
                    if (StaticData.CurrentLevel == StaticData.LastGerLevel && StaticData.LastGerLevel < 10)
                    {
                        StaticData.LastGerLevel++;
                    }
                    else
                    {
                        StaticData.LastLine++;
                    }
                    break;

                case 3:
                    if (StaticData.CurrentLevel == StaticData.LastUkLevel && StaticData.LastUkLevel < 10)
                    {
                        StaticData.LastUkLevel++;
                    }
                    else
                    {
                        StaticData.LastLine++;
                    }
                    break;
                default:
                    break;
            }

            win_reward.text = events.Mission.reward.ToString();
            StaticData.gold += events.Mission.reward;
        }

        StaticData.Save();
        MIBEVO_Show.Instance.ShowNow();
        if(StaticData.CurrentLevel == 1 || StaticData.CurrentLevel == 3 || StaticData.CurrentLevel == 5)
        {
            if(StaticData.CurrentLine == 1 && PlayerPrefs.GetInt("RateUs", 0) == 0)
            {
                TalroDor.VSRATE.RateUsManager.ShowRateUsMessage();
            }
        }

        Pause();
    }

    public void Lose()
    {
        events.achiev_screen.gameObject.SetActive(false);
        lose_screen.SetActive(true);
        StaticData.Save();
        MIBEVO_Show.Instance.ShowNow();
        Pause();
    }

    public void FreeGames()
    {
        Application.OpenURL(URL);
    }

    public void Pause()
    {
        pause = true;
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        pause = false;
        Time.timeScale = 1f;
    }

    public void Menu()
    {
        Resume();
        StaticData.Save();
        loading_screen.SetActive(true);
        SceneManager.LoadScene("Menu");
    }

    public void Upgrades()
    {
        MenuController.load_upgrade = true;
        Menu();
    }

    public void Restart()
    {
        Resume();
        StaticData.Save();
        loading_screen.SetActive(true);
        SceneManager.LoadScene("Game");
    }

    public void NextLevel()
    {
        // The level is capped at 10, so beating level 10 reloads level 10.
        if (StaticData.CurrentLevel < 10)
        {
            StaticData.CurrentLevel++;
        }

        Resume();
        StaticData.Save();
        loading_screen.SetActive(true);
        SceneManager.LoadScene("Game");
    }

    public void RateUs()
    {
        Application.OpenURL(URL);
    }

    /// <summary>
    /// Opening the doors needs a stopped train at a station. If that is not the case and the button
    /// is off, it stays off and nothing else happens, while closing is always allowed. Each car
    /// then triggers "doorR" on the animator of its first right-side door.
    /// </summary>
    public void OpenDoors(ToggleButton sender)
    {
        if ((station_now == null || !stop_on_station) && !sender.IsOn)
        {
            sender.IsOn = false;
            return;
        }
        
        Debug.Log("!!!!!!!!!!");

        this.doorsOpen = true;
        
        Train train = mainTrain.prev;
        
        sender.IsOn = !sender.IsOn;

        if (sender.IsOn)
        {
            snd_controller.OpenDoors();
            station_now.GoToTrain(!revers, player);
            
        }
        else
        {
            this.doorsOpen = false;
            // station_now can be null here when closing after the train has left a station.
            if (station_now != null) station_now.DoorsClosed(!revers);
            System.Action callback = new System.Action(() =>
            {
                if (!doors_were_closed_on_this_station && events.Mission.freeride)
                {
                    doors_were_closed_on_this_station = true;
                }
            });

            snd_controller.CloseDoors(callback);
        }


        while (train != null)
        {
            
            Transform[] doors = train.GetDoors(true); 
            foreach (Transform door in doors)
            {
                
                door.parent.GetComponent<Animator>().SetTrigger("doorR");
                break;
            }
            
            
            train = train.prev;
        }
    }

    public void ChangeSpeed(Slider speed_slider)
    {
        // Throttle and brake are the slider's value scaled by max_speed and max_brake_speed.
        target_speed = speed_slider.value * max_speed;
    }

    public void ChangeBrake(Slider brake_slider)
    {
        brake_speed = brake_slider.value * max_brake_speed;
    }

    public void ChangeBrake()
    {
        brake_speed = max_brake_speed;
    }

    public void ChooseSetting(int i)
    {
        PlayerPrefs.SetInt(StaticData.controls, i);

        // The value is read back with the same default as Start, so 1 selects arcade controls and
        // any other value selects hardcore controls.
        if (PlayerPrefs.GetInt(StaticData.controls, 1) == 1)
        {
            arcadeControls.SetActive(true);
            hardcoreControls.SetActive(false);
        }
        else
        {
            arcadeControls.SetActive(false);
            hardcoreControls.SetActive(true);
        }
    }

    public void RemoveBrake()
    {
        brake_speed = 0f;
    }

    public void ChangeDirection(SwitchButton sender)
    {
        // Reverse can only toggle while the train stands still (speed under 0.1), so move_speed
        // never changes sign while the train is moving.
        if (Mathf.Abs(move_speed) < 0.1f)
        {
            this.move_back = !move_back;
            sender.Switch();
        }
    }

    public void Lights()
    {
        lights_on = !lights_on;
        for(int i = 0; i < lights.Length; i++)
            lights[i].enabled = lights_on;
    }

    /// <summary>
    /// An id of -1 cycles through camera_positions, and any id of 0 or more selects that view. -2
    /// comes from the tunnel trigger and cycles only when the current view is 2. Calls made inside
    /// a tunnel are ignored.
    /// </summary>
    public void SwapCamera(int id = -1)
    {
        if (FindObjectOfType<MainTrain>().in_tunnel)
        {
            return;
        }
        else if (id == -2 && this.cam_pos_id != 2)
        {
            return;
        }

        if (id < 0)
        {
            cam_pos_id++;

            // Wraps to 0 at the end of the list. In a tunnel, it also wraps upon reaching the last
            // entry.
            if (this.cam_pos_id >= camera_positions.Count || cam_pos_id >= camera_positions.Count - 1 && this.player.in_tunnel)
            {
                cam_pos_id = 0;
            }
        }
        else
        {
            cam_pos_id = id;
        }

        
        if (CameraIsDefault)
        {
            cam.transform.SetParent(transform);
            cam.transform.position = camera_positions[0].position;
            cam.transform.rotation = camera_positions[0].rotation;
            cam.transform.localEulerAngles = Vector3.zero;
            camId = -1;
        }
        else
        {
            cam.transform.SetParent(camera_positions[cam_pos_id]);
            
            cam.transform.localPosition = Vector3.zero;
            cam.transform.localEulerAngles = Vector3.zero;
            
            
            Debug.Log(cam_pos_id);

            // View 3 is the free cabin view. It starts mouse look, hides every renderer of the
            // first car and shows the cabin mesh and collider instead. The other views restore the
            // car and hide the cabin.
            if (cam_pos_id == 3)
            {
                camera_positions[cam_pos_id].localEulerAngles = Vector3.zero;
                cam.transform.localPosition = Vector3.zero;
                cam.transform.localEulerAngles = Vector3.zero;
                camId = 3;
                
                Debug.Log(camera_positions[cam_pos_id]);
                Debug.Log(cam);
                m_MouseLook.Init(camera_positions[cam_pos_id], cam.transform);
                
                var t = mainTrain.prev.GetComponentsInChildren<Renderer>();
                foreach (var ren in t)
                {
                    ren.enabled = false;
                }
                
                Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = true;
                mainTrain.prev.cabin.GetComponent<Renderer>().enabled = true;
                Debug.Log("ENABLE CABIN");
            }
            else
            {
                camId = -1;
                Debug.Log(cam_pos_id);
                var t = mainTrain.prev.GetComponentsInChildren<Renderer>();
                foreach (var ren in t)
                {
                    ren.enabled = true;
                }

                mainTrain.prev.cabin.GetComponent<Renderer>().enabled = false;
                Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;

                if (!events.onStation)
                {
                    mainTrain.prev.cabin.GetComponent<Renderer>().enabled = false;
                    Instance.mainTrain.prev.cabin.GetComponent<MeshCollider>().enabled = false;
                }
            }
        }
    }
}
