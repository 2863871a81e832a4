/*
 * Editor tool that traces a rail track and records its centre line as waypoints. Generate walks
 * the locator forward in step_distance steps. At each step GetCenter casts down to the track
 * floor, then sideways to the rail walls, and takes the midpoint. Points are kept in the local
 * space of the target's parent, so the drawn path follows that parent if it moves. The SaveDirect
 * and SaveRevers menu commands copy the points into the RailData of the enclosing SubwayNode.
 * Update draws the traced path and the live probe rays while draw is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Locator : MonoBehaviour
{

    public MeshCollider target;
    public Vector3 corr_rotation;
    /// <summary>
    /// locator_height is how far above the track the locator hovers; downward probe rays reach
    /// twice this distance.
    /// </summary>
    public float locator_height = 1;
    /// <summary>
    /// rails_height lifts the sideways probes just above the floor so they meet the rail walls.
    /// width_between_rails caps how far each sideways ray reaches.
    /// </summary>
    public float rails_height = 0.01f;
    public float width_between_rails = 5;
    public float step_distance = 1;
    public RailData output;
    public bool auto_find_colider = false;

    [Space(10)]
    public bool draw = false;

    /// <summary>
    /// Waypoints from the last Generate, in target.transform.parent local space. The field is
    /// private and not serialized, so it is null until Generate runs in the current session.
    /// </summary>
    private List<Vector3> points;

    [ContextMenu("SaveDirect")]
    public void SaveDirectWayPoints()
    {
        // Requires a Generate run earlier in the same session, because points is not kept between
        // sessions.
        output.DirectWayPoints = GetDirectionals();
    }

    [ContextMenu("SaveRevers")]
    public void SaveReversWayPoints()
    {
        output.ReversWayPoints = GetRevers();
    }

    /// <summary>
    /// Walks the track from the locator's current position and pose, rebuilding points and
    /// reassigning output.
    /// </summary>
    [ContextMenu("Generate")]
    public void GenerateWayPoints()
    {
        Debug.Log("GENERATE");
        points = new List<Vector3>();
        int n = 1;
        // Drawing stays off while the locator is moved around during the walk.
        draw = false;
        float f = locator_height * 2;
        Transform parent = transform.parent;
        // With auto find, the collider directly below (within four times locator_height) becomes
        // the target. It must be a MeshCollider, or the cast throws.
        if (auto_find_colider)
        {
            Ray ray = new Ray(transform.position, Vector3.down);
            RaycastHit hit;
            Physics.Raycast(ray, out hit, f * 2);
            target = (MeshCollider)hit.collider;
        }
        // Parenting to the track's parent puts localPosition in the same coordinate space as the
        // points, so a point can be written straight back as the locator's position.
        transform.SetParent(target.transform.parent);
        // output comes from the SubwayNode on the target or one of its ancestors, replacing any
        // value set in the Inspector.
        output = target.GetComponentInParent<SubwayNode>().data;
        string err = string.Empty;
        points.Add(GetCenter(out err));
        // Stepping forward before the loop places the second sample one step ahead of the first.
        transform.Translate(0, 0, step_distance);
        while (true)
        {

            string err_output = string.Empty;
            // Any error text, such as no floor or a missing rail wall, ends the walk without
            // adding that point.
            Vector3 next_point = GetCenter(out err_output);
            if (err_output != string.Empty)
            {
                Debug.Log(string.Format("({0}) {1}", n, err_output));
                break;
            }
            points.Add(next_point);
            // Re-anchoring above the newest point and facing along the last segment makes the next
            // step follow the track through curves.
            transform.localPosition = new Vector3(points[n].x, points[n].y + locator_height, points[n].z);
            transform.localRotation = Quaternion.LookRotation(points[n] - points[n - 1]);
            transform.Translate(0, 0, step_distance);

            n++;
            // n always equals points.Count here. The 10000 cap stops a walk that never leaves the
            // track, such as a closed loop.
            if (n > 10000)
            {
                Debug.LogError("Overflow");
                break;
            }
        }
        print("Found " + n + " points");
        // Assigning parent this way keeps the world position while restoring the original parent.
        transform.parent = parent;
        draw = true;
    }

    /// <summary>
    /// Returns the track centre below the locator in target.transform.parent space. Problems are
    /// reported by appending text to err; an empty err means every check passed.
    /// </summary>
    private Vector3 GetCenter(out string err)
    {
        err = string.Empty;
        Ray r;
        RaycastHit h;
        float f = locator_height * 2;
        r = new Ray(transform.position, Vector3.down);
        Physics.Raycast(r, out h, f);
        Vector3 middle = h.point + Vector3.up * rails_height;
        // A missed ray leaves h zeroed, hence the separate collider check. Without auto find, a
        // hit on any collider other than the target counts as leaving the track.
        if (h.distance >= f) { err += "Fall distance fail;  "; }
        if (h.collider == null) { err += "No collider;  "; }
        if (h.collider != null && !auto_find_colider && h.collider.gameObject != target.gameObject) { err += "Wrong collider;  "; }

        // The sideways rays use the locator's own right and left, so they stay across the track as
        // it turns.
        r = new Ray(middle, transform.TransformDirection(Vector3.right));
        Physics.Raycast(r, out h, width_between_rails);
        Vector3 right = h.point;
        if (h.collider == null) { err += "Width between rails (right) fail;  "; }

        r = new Ray(middle, transform.TransformDirection(Vector3.left));
        Physics.Raycast(r, out h, width_between_rails);
        Vector3 left = h.point;
        if (h.collider == null) { err += "Width between rails (left) fail;  "; }

        // Takes the midpoint between the walls and moves it back down by rails_height to floor
        // level. For example, walls hit at x = -2 and x = 2 at height 0.01 give a centre at x = 0,
        // height 0.
        Vector3 center = (left + right) / 2 - Vector3.up * rails_height;
        Vector3 w_center = target.transform.parent.InverseTransformPoint(center);
        return w_center;
    }

    public Vector3[] GetDirectionals()
    {
        return points.ToArray();
    }
    public Vector3[] GetRevers()
    {
        return points.ToArray();

    }


    void Update()
    {
        // Draws a blue polyline through the saved points, converted back to world space.
        if (draw && points != null && target != null)
        {
            for (int i = 0; i < points.Count - 1; i++)
            {
                Debug.DrawLine(target.transform.parent.TransformPoint(points[i]), target.transform.parent.TransformPoint(points[i + 1]), Color.blue);
            }
        }

        // Live probe from the locator's current position: green lines when the left ray hits,
        // otherwise a red line straight down.
        if (draw)
        {
            Ray r = new Ray(transform.position, Vector3.down);
            RaycastHit h;
            Physics.Raycast(r, out h, 10);
            Vector3 middle = h.point + Vector3.up * rails_height;

            r = new Ray(middle, transform.TransformDirection(Vector3.right));
            Physics.Raycast(r, out h, width_between_rails);
            Vector3 right = h.point;

            r = new Ray(middle, transform.TransformDirection(Vector3.left));
            Physics.Raycast(r, out h, width_between_rails);
            Vector3 left = h.point;
            if (h.collider == null)
            {
                Debug.DrawLine(transform.position, transform.position - Vector3.up * 10, Color.red);
                return;
            }
            else
            {
                Debug.DrawLine(transform.position, middle, Color.green);
                Debug.DrawLine(middle, left, Color.green);
                Debug.DrawLine(middle, right, Color.green);
            }
        }

    }

    /// <summary>
    /// Once a second, logs the distance to the nearest collider up, down, forward and back along
    /// the world axes; a miss shows 0.
    /// </summary>
    private IEnumerator Echo()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            string result = string.Empty;
            Ray r = new Ray(transform.position, Vector3.up);
            RaycastHit h;
            Physics.Raycast(r, out h, 100);
            result += "UP: " + h.distance + "   ";
            r = new Ray(transform.position, Vector3.down);
            Physics.Raycast(r, out h, 100);
            result += "down: " + h.distance + "   ";
            r = new Ray(transform.position, Vector3.forward);
            Physics.Raycast(r, out h, 100);
            result += "forward: " + h.distance + "   ";
            r = new Ray(transform.position, Vector3.back);
            Physics.Raycast(r, out h, 100);
            result += "back: " + h.distance + "   ";
            Debug.Log(result);
        }
    }

}
