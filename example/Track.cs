// The track pieces and trains that the scene's prefabs would be: straight pieces along z with
// their waypoints, keys, rails and stations, and the consists of carriages.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The set of prefab pieces that Prefabs fills: four tunnels, one station and one finish.
    /// </summary>
    public class Pieces
    {
        /// <summary>
        /// Tunnel pieces in order. Only the second one, at index 1, gets the log
        /// "some_train_enable" in Prefabs.
        /// </summary>
        public SubwayNode[] tunnels = new SubwayNode[4];
        public SubwayNode station;
        public SubwayNode finish;
    }

    public static class Track
    {
        /// <summary>
        /// These are lengths in metres along z. Each is a multiple of 2.5, so the loop in Rails
        /// puts its last waypoint exactly at the piece's end. For example, 600 gives 241 waypoints,
        /// from z 0 to z 600.
        /// </summary>
        public const float TunnelLength = 600f, StationLength = 200f, FinishLength = 50f;

        // A waypoint every 2.5 m: the run goes on to the next piece at a piece's second-to-last
        // waypoint, so that a piece's length holds for the run within a few metres.
        static RailData Rails(float length, string log = "")
        {
            RailData data = ScriptableObject.CreateInstance<RailData>();
            List<Vector3> points = new List<Vector3>();
            // 2.5 and its sums stay exact in float, so z reaches length itself and no endpoint is
            // lost to rounding. A 200 m station gives 81 points.
            for (float z = 0; z <= length; z += 2.5f) points.Add(new Vector3(0, 0, z));
            Vector3[] direct = points.ToArray();
            // ToArray has already copied the forward order. Turning the same list around then
            // gives the way back, which runs from z = length down to 0, for the second argument of
            // Write.
            points.Reverse();
            data.Write(direct, points.ToArray());
            data.way_length = length;
            data.log = log;
            return data;
        }

        // A finish is a balloon loop: the way goes out from the piece's end and comes back to it, so
        // that the run goes on the other way.
        static RailData Loop()
        {
            // There are sixteen points that start and end at the piece's origin. They run up x = 0
            // to z 20, swing out to x 8, cross at z 49 to x -8 and come back down x = 0.
            float[] x = { 0, 0, 0, 0, 5, 8, 7, 3, -3, -7, -8, -5, 0, 0, 0, 0 }, z = { 0, 2.5f, 10, 20, 28, 36, 44, 49, 49, 44, 36, 28, 20, 10, 2.5f, 0 };
            RailData data = ScriptableObject.CreateInstance<RailData>();
            // The second array mirrors z as FinishLength - z, so it is the same loop traced from
            // the piece's far end: it starts and ends at z 50.
            data.Write(x.Select((v, i) => new Vector3(v, 0, z[i])).ToArray(), x.Select((v, i) => new Vector3(v, 0, FinishLength - z[i])).ToArray());
            data.log = "";
            return data;
        }

        /// <summary>
        /// This builds one piece: a SubwayNode with its rail data, EnterKey at the origin, ExitKey
        /// at z = length, a bed collider and two rails. Every child hangs under the piece's own
        /// object.
        /// </summary>
        static SubwayNode Piece(string name, Transform parent, NodeType type, float length, string log = "")
        {
            GameObject go = Obj(name, parent);
            SubwayNode node = go.AddComponent<SubwayNode>();
            node.type = type;
            // A finish takes the loop's waypoints whatever the length. The length is still used
            // for its keys, bed and rails, which are 50 m for the finish.
            node.data = type == NodeType.Finish ? Loop() : Rails(length, log);
            Obj("EnterKey", go.transform);
            Obj("ExitKey", go.transform, 0, 0, length);
            MeshCollider bed = Obj("Bed", go.transform).AddComponent<MeshCollider>();
            // The bed is centred half a length along and 0.25 m down. With its 0.5 m height, its
            // top lies at y 0 and it spans z 0 to length, 4 m wide.
            bed.center = new Vector3(0, -0.25f, length / 2);
            bed.size = new Vector3(4, 0.5f, length);
            // There is one rail box at each side of x 0, 1.5 m apart. The negative side is named
            // RailL.
            foreach (float x in new[] { -0.75f, 0.75f })
                Box(Obj(x < 0 ? "RailL" : "RailR", go.transform, x), new Vector3(0, 0.1f, length / 2), new Vector3(0.1f, 0.2f, length));
            return node;
        }

        /// <summary>The prefabs, under an inactive root as assets are out of the scene.</summary>
        public static Pieces Prefabs(Transform root, GameObject passengerModel, RuntimeAnimatorController walk)
        {
            Pieces p = new Pieces();
            for (int i = 0; i < 4; i++)
            {
                // The tunnels are named from 1, so "Tunnel 2" is the one at index 1 that carries
                // the log.
                p.tunnels[i] = Piece("Tunnel " + (i + 1), root, NodeType.Tunnel, TunnelLength, i == 1 ? "some_train_enable" : "");
                // The LightOut box is centred at the tunnel's middle and is 40 m shorter than the
                // tunnel. With 600 m that spans z 20 to 580, leaving 20 m uncovered at each end.
                Box(Obj("LightOut", p.tunnels[i].transform), new Vector3(0, 3, TunnelLength / 2), new Vector3(6, 6, TunnelLength - 40), "LightOutTrigger", true);
            }
            p.finish = Piece("Finish", root, NodeType.Finish, FinishLength);
            p.station = Piece("Station", root, NodeType.Station, StationLength);
            Transform st = p.station.transform;
            Station station = st.gameObject.AddComponent<Station>();
            station.platform_at_right = true;
            // The platform sits at x 5.5, on the right as platform_at_right says, and spans the
            // station's 200 m.
            Box(Obj("Platform", st, 5.5f), new Vector3(0, -0.5f, 100), new Vector3(5, 1, 200));
            // Direct and reverse objects mirror each other about the station's middle at z 100:
            // each pair of z values sums to 200 (150/50, 140/60, 148/52) and takes opposite signs
            // of x.
            station.direct_stop = Obj("StopSign", st, 1.5f, 0, 150);
            station.revers_stop = Obj("StopSign", st, -1.5f, 0, 50);
            // Both stop signs start inactive. Nothing in this method turns them on.
            station.direct_stop.SetActive(false);
            station.revers_stop.SetActive(false);
            station.direct_cam_trans = Obj("CamDirect", st, 7, 3, 140).transform;
            station.revers_cam_trans = Obj("CamRevers", st, -7, 3, 60).transform;
            station.direct_exit_point = Obj("ExitDirect", st, 3.2f, 1, 148);
            // The two exit points get opposite yaw, -90 and 90, so they face opposite ways across
            // the track.
            station.direct_exit_point.transform.localEulerAngles = new Vector3(0, -90, 0);
            station.revers_exit_point = Obj("ExitRevers", st, -3.2f, 1, 52);
            station.revers_exit_point.transform.localEulerAngles = new Vector3(0, 90, 0);
            // Each direction has two spots. The reverse ones at z 60 and 75 mirror the direct ones
            // at 140 and 125.
            station.direct_spots = new[] { Spot(st, 4, 140, passengerModel, walk), Spot(st, 4, 125, passengerModel, walk) };
            station.revers_spots = new[] { Spot(st, -4, 60, passengerModel, walk), Spot(st, -4, 75, passengerModel, walk) };
            return p;
        }

        /// <summary>
        /// This builds one waiting spot with four passengers. Each passenger has its own Target
        /// child under the spot, and each node has a delay of 1.
        /// </summary>
        static PassangerSpot Spot(Transform station, float x, float z, GameObject model, RuntimeAnimatorController walk)
        {
            GameObject go = Obj("Spot", station, x, 0, z);
            PassangerSpot spot = go.AddComponent<PassangerSpot>();
            spot.models = new[] { model };
            spot.anim_controller = walk;
            spot.passangers = new PassangerSpot.PassangerNode[4];
            for (int i = 0; i < spot.passangers.Length; i++)
            {
                Passenger man = Obj("Passenger " + i, go.transform).AddComponent<Passenger>();
                man.target = Obj("Target " + i, go.transform).transform;
                spot.passangers[i] = new PassangerSpot.PassangerNode { passanger = man, delay = 1f };
            }
            return spot;
        }

        /// <summary>The line data that ships with the game, as the generator's SubwayData asset.</summary>
        public static SubwayData LineData()
        {
            // The data is read from Root/src/Data/SubwayData.json on every call. File.ReadAllText
            // throws if that file is not there.
            return JsonUtility.FromJson<SubwayData>(File.ReadAllText(Path.Combine(Host.Root, "src", "Data", "SubwayData.json")));
        }

        /// <summary>One consist of carriages under its own inactive parent; returns the first carriage.</summary>
        public static Train Consist(string name, Transform parent, int cars, bool freight, Train head)
        {
            // The root is made inactive before any carriage exists, so components added under it
            // are built under an inactive parent.
            GameObject root = Obj(name, parent);
            root.SetActive(false);
            // previous starts as head, so the first car's next is head. That may be null for a
            // consist standing alone.
            Train first = null, previous = head;
            for (int c = 0; c < cars; c++)
            {
                GameObject go = Obj((freight ? "Wagon " : "Carriage ") + (c + 1), root.transform);
                // The carriage body extends 20 m backward from the car's origin, centred at z -10.
                // Freight wagons get no tag, so only passenger carriages carry EnterCarriage.
                Box(go, new Vector3(0, 1.5f, -10), new Vector3(3, 3, 20), freight ? null : "EnterCarriage");
                go.AddComponent<MeshRenderer>();
                Train car = go.AddComponent<Train>();
                car.cargo = freight;
                car.forward = Obj("Forward", go.transform).transform;
                // The Backward point is at z -21, 1 m behind the 20 m body.
                car.backward = Obj("Backward", go.transform, 0, 0, -21).transform;
                car.look_transform = Obj("Look", go.transform).transform;
                car.next = previous;
                // prev is set only between this consist's own cars, never on head. Trace with
                // three cars and head H: car1.next = H; car2.next = car1 and car1.prev = car2;
                // car3.next = car2 and car2.prev = car3.
                if (previous != head) previous.prev = car;
                // Only passenger carriages get doors on both sides, an inside spawn point and an
                // ExitCarriage box. Freight wagons get none of these.
                if (!freight)
                {
                    car.left_doors = Doors(go.transform, "LeftDoors", -1.5f);
                    car.right_doors = Doors(go.transform, "RightDoors", 1.5f);
                    car.inner_spawn_points = new[] { Obj("Inside", go.transform, 0.5f, 1, -10).transform };
                    Box(Obj("Exit", go.transform, -1f, 1, -10), Vector3.zero, new Vector3(0.4f, 2, 4), "ExitCarriage");
                }
                // Only the first car, c = 0, gets the cabin and becomes the returned carriage.
                // With cars = 0 the loop never runs, and null is returned.
                if (c == 0)
                {
                    GameObject cabin = Obj("Cabin", go.transform, 0, 0, -1);
                    cabin.AddComponent<MeshRenderer>();
                    MeshCollider cabinBox = cabin.AddComponent<MeshCollider>();
                    cabinBox.center = new Vector3(0, 1.5f, 0.5f);
                    cabinBox.size = new Vector3(2.8f, 2.5f, 1f);
                    cabin.tag = "ExitCabine";
                    Obj("LookPoint", cabin.transform, 0, 2, 0);
                    Obj("Seat", cabin.transform, 0, 1.5f, -1.5f);
                    Obj("Panel", cabin.transform, 0, 1.2f, 0);
                    Obj("Window", cabin.transform, 0, 2, 0.5f);
                    car.cabin = cabin;
                    // The CabDoor box stands at x 2.5, outside the car's right side at x 1.5, near
                    // the front.
                    Box(Obj("CabDoor", go.transform, 2.5f, 1, -3), Vector3.zero, new Vector3(2, 2, 3), "EnterCabine", true);
                    first = car;
                }
                previous = car;
            }
            return first;
        }

        /// <summary>
        /// This makes one side's two doors under a group that holds a single Animator. The doors
        /// sit at z -5 and -15, a quarter and three quarters along the 20 m car.
        /// </summary>
        static Transform[] Doors(Transform car, string side, float x)
        {
            GameObject group = Obj(side, car);
            group.AddComponent<Animator>();
            Transform[] doors = new Transform[2];
            for (int i = 0; i < doors.Length; i++)
            {
                GameObject go = Obj("Door " + (i + 1), group.transform, x, 1, -5 - 10 * i);
                Door door = go.AddComponent<Door>();
                door.left = Obj("Left", go.transform).transform;
                door.right = Obj("Right", go.transform).transform;
                doors[i] = go.transform;
            }
            return doors;
        }
    }
}
