/*
 * Walks one spawned passenger model along a short waypoint path by moving it forward each frame
 * and turning it toward a shared target transform. Init creates the model and resets state. Go
 * starts the path at the first waypoint. OnWayPoint then either advances to the next waypoint,
 * finishes (setting reached and raising OnFinished), or stops after GoBack has sent the passenger
 * to its start. While walking, QueueCheck raises QueueEvent once after queue_time so the owner can
 * start the next passenger.
 */
using UnityEngine;
using System;

public class Passenger : MonoBehaviour 
{
    [HideInInspector]
    public Transform passanger;
    [HideInInspector]
    public Vector3[] waypoints;
    public Transform target;
    bool going;
    Animator anim;
    int wp_id;
    float going_time;
    [HideInInspector]
    public float queue_time = 1.0f;
    bool queue_event_casted = false;
    public float speed = 1.0f;
    float change_wp_dist = 0.5f;

    Vector3 start_position;
    bool returning;
    bool reached;

    public event Action<Passenger> QueueEvent;

    public void Init(GameObject model, RuntimeAnimatorController anim_controller)
    {
        GameObject model_instance = GameObject.Instantiate(model);
        model_instance.transform.SetParent(transform);
        model_instance.transform.localPosition = Vector3.zero;
        model_instance.transform.localScale = Vector3.one;
        // The root gets a random heading. Go later points the model itself with LookAt.
        transform.Rotate(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        passanger = model_instance.transform;

        //get animator and set controller
        anim = passanger.GetComponent<Animator>();
        anim.runtimeAnimatorController = anim_controller;
        // The spawn point is stored as the place GoBack walks to.
        start_position = transform.position;
        returning = false;
        going = false;
        reached = false;
    }

    public void Clear()
    {
        GameObject.DestroyObject(passanger.gameObject);
    }

    public bool Going
    {
        get { return going; }
        set
        {
            going = value;
            // The animator gets half the walk speed, or zero when stopped. Update moves the model
            // only while this is true.
            anim.SetFloat("speed", value ? speed/2f : 0f);
        }
    }

    public bool Reached
    {
        get{ return reached; }
    }

    public void Go()
    {
        wp_id = 0;
        target.position = waypoints[wp_id];
        passanger.LookAt(target);
        Going = true;
        going_time = 0f;
        queue_event_casted = false;
        returning = false;
    }

    public void GoBack()
    {
        wp_id = 0;
        // GoBack leaves Going unchanged and only retargets to the start. OnWayPoint sees returning
        // and stops there instead of advancing.
        target.position = start_position;
        passanger.LookAt(target);
        returning = true;
    }

    public bool HaveTimeToEnter
    {
        get
        {
            // This is true when the passenger is nearer the last waypoint than the length of the
            // final leg. For example, with waypoints 2 apart, a passenger 1.5 from the end has
            // time and one 3 away does not. It needs at least two waypoints.
            float dist = Vector3.Distance(passanger.position, waypoints[waypoints.Length - 1]);
            float wp_dist = Vector3.Distance(waypoints[waypoints.Length - 2], waypoints[waypoints.Length - 1]);
            return dist < wp_dist;
        }
    }
    void Update()
    {
        if (!Going)
            return;
        QueueCheck();
        // The model moves along its own forward axis, so steering comes only from the LookAt at
        // each waypoint change.
        passanger.Translate(0, 0, speed*Time.deltaTime);
        if (WP_Reached)
            OnWayPoint();
    }

    void QueueCheck()
    {
        going_time += Time.deltaTime;
        // The flag makes the event fire once per Go. Go clears it, not this method.
        if (!queue_event_casted && going_time >= queue_time)
            if (QueueEvent != null)
            {
                QueueEvent(this);
                queue_event_casted = true;
            }
    }

    void OnWayPoint()
    {
        if (returning)
        {
            Going = false;
            returning = false;
            return;
        }
        if (Last_WP)
        {
            Going = false;
            reached = true;
            if(OnFinished != null)
                OnFinished(this);
            return;
        }
        NextWP();
    }

    void NextWP()
    {
        wp_id++;
        target.position = waypoints[wp_id];
        passanger.LookAt(target);
    }

    bool WP_Reached
    {
        // A waypoint counts as reached within change_wp_dist (0.5) units, because forward steps of
        // speed times deltaTime rarely land exactly on it.
        get { return Vector3.Distance(passanger.position, target.position)<=change_wp_dist; }
    }
    bool Last_WP
    {
        get { return wp_id == waypoints.Length - 1; }
    }

    public event Action<Passenger> OnFinished;

}
