/*
 * Animates a sliding double door. Open and Close start coroutines that move the left and right
 * halves in local space toward their open or closed positions at speed units per second. Animating
 * reports that a move is running. Start first snaps both halves to their closed positions.
 */
using System.Collections;
using UnityEngine;

public class Door : MonoBehaviour
{
    public Transform left;
    public Transform right;
    public float speed = 0.5f;
    private bool animating = false;
    public Vector3 left_door_open_position = new Vector3(0.8f, 0, -0.3f);
    public Vector3 right_door_open_position = new Vector3(-0.8f, 0, -0.3f);
    public Vector3 left_door_close_position = Vector3.zero;
    public Vector3 right_door_close_position = Vector3.zero;

    public Transform Center
    {
        get
        {
            return transform;
        }
    }

    public bool Animating
    {
        get
        {
            return animating;
        }
    }

    void Start()
    {
        left.localPosition = left_door_close_position;
        right.localPosition = right_door_close_position;
    }

    public void Open()
    {
        // The coroutine is started by name, so StopCoroutine with the same string can halt it.
        StartCoroutine("cr_OpenDoor");
    }

    public void Close()
    {
        StartCoroutine("cr_CloseDoor");
    }

    IEnumerator cr_OpenDoor()
    {
        animating = true;
        // Travel is measured on the left half only. With the defaults it is sqrt(0.8² + 0.3²) ≈
        // 0.854, so at speed 0.5 a move takes about 1.7 seconds.
        float way_distance = Vector3.Distance(left_door_close_position, left_door_open_position);
        float passed_way = 0;
        // passed_way counts requested movement, not actual movement. MoveTowards never overshoots,
        // so a half that is already at its target stays there until the count runs out.
        while (passed_way < way_distance)
        {
            float step = speed * Time.deltaTime;
            passed_way += step;
            left.localPosition = Vector3.MoveTowards(left.localPosition, left_door_open_position, step);
            right.localPosition = Vector3.MoveTowards(right.localPosition, right_door_open_position, step);
            yield return null;
        }

        // Snapping after the loop gives exact end positions whatever the frame timing was.
        left.localPosition = left_door_open_position;
        right.localPosition = right_door_open_position;
        animating = false;
    }
    IEnumerator cr_CloseDoor()
    {
        animating = true;
        float way_distance = Vector3.Distance(left_door_close_position, left_door_open_position);
        float passed_way = 0;

        while (passed_way < way_distance)
        {
            float step = speed * Time.deltaTime;
            passed_way += step;
            left.localPosition = Vector3.MoveTowards(left.localPosition, left_door_close_position, step);
            right.localPosition = Vector3.MoveTowards(right.localPosition, right_door_close_position, step);
            yield return null;
        }
        left.localPosition = left_door_close_position;
        right.localPosition = right_door_close_position;
        animating = false;

    }

}
