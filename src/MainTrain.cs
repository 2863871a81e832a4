/*
 * Moves the player's train and its chain of cars. Init picks and lines up the cars behind the
 * train, Move drags each car toward the back point of the one ahead, and the tunnel triggers
 * switch the camera and set in_tunnel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainTrain : Train
{
    public float heigth, offset;
    public Transform camera_watch_point;
    public bool in_tunnel;
    public DayAndNight ambient_light;
    public Train[] different_trains;
    public float min_cam_rotation_speed = 5f;
    public float max_cam_rotation_speed = 20f;

    public void Init(Transform start, Transform next)
    {
        transform.position = start.position;
        transform.LookAt(next);

        int ind = 0;
        if (StaticData.CurrentLevel > 0)
        {
            // Freight missions use the model 10 entries further along the different_trains array
            // for the same selected train.
            ind = StaticData.GetMission(StaticData.CurrentLevel).is_freight_train
                ? 10
                : 0;
        }
        prev = different_trains[StaticData.SelectedTrain + ind];
        prev.transform.parent.gameObject.SetActive(true);

        Train train = prev;
        Train trainPrev = this;

        // Each car is placed at the backward point of the car in front of it and copies that car's
        // rotation, so the chain starts straight.
        while (train != null)
        {
            train.transform.rotation = trainPrev.transform.rotation;
            train.transform.position = trainPrev.backward.position;
            trainPrev = train;
            train = train.prev;
        }

        // camera_positions must already hold at least four entries, because index 3 is overwritten
        // with this car's cabin look point.
        MainController.Instance.camera_positions[3] = prev.cabinLookPoint;
    }

    public override void Move(float speed, Transform target)
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed);
        transform.LookAt(target);

        if(prev != null)
        {
            // The first car follows this train's backward point, so each car trails the one ahead.
            prev.Move(speed, backward);
        }
    }

    void OnTriggerEnter(Collider trigger)
    {
        if(trigger.tag == "LightOutTrigger")
        {
            // SwapCamera runs before in_tunnel is set, so its tunnel check does not block this
            // switch.
            MainController.Instance.SwapCamera(-2);
            in_tunnel = true;
        }
    }

    void OnTriggerExit(Collider trigger)
    {
        if (trigger.tag == "LightOutTrigger")
        {
            in_tunnel = false;
        }
    }

    public Transform[] GetAllDoors(bool right)
    {
        List<Transform> result = new List<Transform>();

        Train train = prev;

        while (train != null)
        {
            result.AddRange(train.GetDoors(right));
            train = train.prev;
        }

        return result.ToArray();
    }
}
