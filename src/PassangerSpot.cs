/*
 * Spawns a queue of passengers at one platform spot and sends them, one after another, to the
 * train door nearest that spot. Init sets up to count passengers with a random model and a
 * staggered queue time, and subscribes to their queue and finish events. GoToTrain builds two
 * waypoints at that door and starts the first passenger not yet aboard. Each passenger's
 * QueueEvent then advances current_passanger_in_queue and starts the next one, so the queue moves
 * as a chain. Finished passengers are reported to MainController, and OnDoorsClosed turns back
 * anyone still too far from the door.
 */
using UnityEngine;
using System.Collections;

public class PassangerSpot : MonoBehaviour 
{
    [System.Serializable]
    public class PassangerNode
    {
        public Passenger passanger;
        public float delay;
    }
    public PassangerNode[] passangers;
    public float queue_delay_max = 0.2f;

    public RuntimeAnimatorController anim_controller;

    MainTrain train;
    int current_passanger_in_queue;

    public GameObject[] models;

    public int count;



    public void Init(int count)
    {
        // Clamping to passangers.Length keeps every loop over count inside the array. For example,
        // Init(12) with 8 nodes gives count 8, and a negative value gives 0.
        this.count = Mathf.Clamp(count, 0, MaxCount);
        for (int i = 0; i < this.count; i++)
        {
            passangers[i].passanger.Init(models[Random.Range(0, models.Length)], anim_controller);
            passangers[i].passanger.QueueEvent += StartNextPassangerInQueue;
            passangers[i].passanger.OnFinished += OnPassangerFinished;
            // The queue time is the node's fixed delay plus up to queue_delay_max of jitter. For
            // example, delay 1 plus jitter 0.13 means the next passenger starts 1.13 s after this
            // one begins walking.
            passangers[i].passanger.queue_time = passangers[i].delay + Random.Range(0f, queue_delay_max);
        }
    }

    public int MaxCount
    {
        get { return passangers.Length; }
    }

    public void GoToTrain(MainTrain train, float delay, bool platform_at_right)
    {
        StartCoroutine(cr_delayed_start(train, delay, platform_at_right));
    }

    IEnumerator cr_delayed_start(MainTrain train, float delay, bool platform_at_right)
    {
        yield return new WaitForSeconds(delay);
        GoToTrain(train, platform_at_right);
    }

    public void GoToTrain(MainTrain train, bool platform_at_right)
    {
        Transform nearestDoor = FindNearestDoorInTrain(train, platform_at_right);
        // Both points sit one unit below and one unit back from the door. The first is one unit to
        // the train's right when platform_at_right is true (to its left otherwise), and the second
        // mirrors it across the door, so a passenger walks up to the door and then through it.
        Vector3[] wps = new Vector3[]
        {
            nearestDoor.position - Vector3.up - Vector3.forward - train.transform.right * (platform_at_right ? -1 : 1),
            nearestDoor.position - Vector3.up - Vector3.forward + train.transform.right * (platform_at_right ? -1 : 1),
        };
        for (int i = 0; i < count; i++)
        {
            passangers[i].passanger.waypoints = wps;
        }
        current_passanger_in_queue = 0;
        // This skips passengers who boarded on an earlier call, so the chain starts at the first
        // one still waiting. If all are aboard, nothing starts.
        while (current_passanger_in_queue < count && passangers[current_passanger_in_queue].passanger.Reached)
            current_passanger_in_queue++;
        if (current_passanger_in_queue < count)
            passangers[current_passanger_in_queue].passanger.Go();
    }

    Transform FindNearestDoorInTrain(MainTrain train, bool platform_at_right)
    {
        float minSqrDist = float.MaxValue;
        Transform result = null;

        // The doors on the platform's side. The nearest door is picked by squared distance, which
        // orders doors the same way as true distance but avoids a square root.
        Transform[] train_doors = train.GetAllDoors(platform_at_right);
        for (int i = 0; i < train_doors.Length; i++)
        {
            float sqrDist = (train_doors[i].position - transform.position).sqrMagnitude;
            if (sqrDist < minSqrDist)
            {
                minSqrDist = sqrDist;
                result = train_doors[i];
            }
        }
        return result;
    }

    #region Events
    void StartNextPassangerInQueue(Passenger prev)
    {
        // A passenger's QueueEvent calls this once its queue_time has passed. It moves the index
        // past that passenger and any already aboard, then starts the next one.
        current_passanger_in_queue++;
        while (current_passanger_in_queue < count && passangers[current_passanger_in_queue].passanger.Reached)
            current_passanger_in_queue++;
        if (current_passanger_in_queue >= count)
            return;
        passangers[current_passanger_in_queue].passanger.Go();
    }

    void OnPassangerFinished(Passenger sender)
    {
        // Each passenger that reaches its last waypoint is reported here once, through OnFinished.
        MainController.Instance.OnPassangerEntered(sender);
    }
    #endregion

    public void OnDoorsClosed()
    {
        // Passengers who are not aboard and are farther from the door than the length of the final
        // leg walk back. Those closer are allowed to finish boarding, and no one new is started.
        current_passanger_in_queue = count;
        for (int i = 0; i < count; i++)
            if (!passangers[i].passanger.Reached && !passangers[i].passanger.HaveTimeToEnter)
                passangers[i].passanger.GoBack();
    }

}
