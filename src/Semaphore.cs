/*
 * Runs a trackside signal that cycles red, green and yellow on a timer, turns to face the player,
 * and shows the distance and current color on a UI indicator. Activate builds a SemaphoreModel
 * that starts at a random point in the cycle. Each frame, Update ticks the model, copies its color
 * to the image and lights, and blinks the image once a second while yellow. Update also raises
 * OnOverlap whenever the signal is behind the player, passing true when it is red.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class Semaphore : MonoBehaviour 
{
    public GameObject Indicator;
    public Image Light;
    public Text label;
    public GameObject stop_signal;
    public Light[] lights;
    public float distance_to_show = 300;

    Transform player;

    bool active;
    float time;

    SemaphoreModel model;

    [System.Serializable]
    public class SemaphoreColor
    {
        public Color color;
        public float time;
        public SemaphoreColor(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }
    /// <summary>
    /// Phase lengths are in seconds: red 20, green 15, yellow 10, so one full cycle takes 45 s.
    /// </summary>
    SemaphoreColor[] colors =
    {
        new SemaphoreColor(Color.red, 20f),
        new SemaphoreColor(Color.green, 15f),
        new SemaphoreColor(Color.yellow, 10f),
    };

    public event Action<bool> OnOverlap;

    public void Activate(Transform player, float time)
    {
        // The random offset is in seconds, up to the time passed in, so signals do not all start
        // in the same phase.
        model = new SemaphoreModel(colors, UnityEngine.Random.Range(0f, time));
        this.player = player;
        gameObject.SetActive(true);
        this.time = time;
        this.active = true;
    }

    float sec = 1;

    public void Hide()
    {
        active = false;
        gameObject.SetActive(false);
        Indicator.SetActive(false);
    }
    public bool Active { get { return active; } }

    public bool Overlaped()
    {
        // Behind means a negative z in the player's local space. While the signal stays behind,
        // OnOverlap fires every frame.
        return player.InverseTransformPoint(transform.position).z < 0;
    }

    void Update()
    {
        if (player == null || !active)
            return;
        transform.LookAt(player);
        time -= Time.deltaTime;

        float dist = Vector3.Distance(player.position, transform.position);

        label.text = ((int)dist).ToString() + " m";
        Indicator.SetActive(dist < distance_to_show);

        model.Tick(Time.deltaTime);

        Light.color = model.CurrentColor;
        foreach (Light l in lights)
            l.color = model.CurrentColor;
        
        
        // sec counts down only while the light is yellow and toggles the image each second.
        // Leaving yellow shows the image again but does not reset sec.
        if(model.CurrentColor == Color.yellow)
        {
            sec -= Time.deltaTime;
            if (sec < 0)
            {
                Light.gameObject.SetActive(!Light.gameObject.activeSelf);
                sec = 1;
            }
        }
        else
            Light.gameObject.SetActive(true);

        
        if(Overlaped()&& OnOverlap!=null)
        {
            OnOverlap(model.CurrentColor == Color.red);
        }
    }

    class SemaphoreModel
    {
        float time;
        Queue<SemaphoreColor> queue = new Queue<SemaphoreColor>();

        public SemaphoreModel(SemaphoreColor[] colors, float offset)
        {
            for (int i = 0; i < colors.Length; i++)
                queue.Enqueue(colors[i]);
            time = queue.Peek().time;
            // This pre-runs whole seconds. For example, offset 7.4 runs eight one-second ticks (i
            // from 0 to 7), so red at 20 drops to 12.
            for(int i = 0; i < offset; i++)
                Tick(1f);
        }

        public Color CurrentColor
        {
            get { return queue.Peek().color; }
        }
        public void Tick(float t)
        {
            time -= t;
            // There is at most one phase change per call. Leftover negative time is dropped,
            // because the new phase starts at its full length.
            if (time <= 0)
            {
                Swap();
                time = queue.Peek().time;
            }
        }

        void Swap()
        {
            // Moving the front entry to the back keeps the current color at the front, cycling
            // red, green, yellow and back to red.
            SemaphoreColor step = queue.Dequeue();
            queue.Enqueue(step);
        }
    }
}
