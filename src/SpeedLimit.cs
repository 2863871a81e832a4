/*
 * Shows a speed-limit sign with a randomly chosen limit of 40, 50 or 60. After a grace period, it
 * raises OnBrake every frame while MainController's kmh is above the limit. Activate picks the
 * limit and starts cr_Start, which blinks the sign off and on five times, one second each, for
 * about ten seconds before checking begins. Hide stops that blinking and turns checking off.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class SpeedLimit : MonoBehaviour 
{
    public GameObject the_sign;
    public Text label;

    public float[] SpeedTypes = new float[]
    {
        40,50,60
    };

    bool active;
    float check_speed;

    bool started;

    public void Activate()
    {
        int speedtype_id = UnityEngine.Random.Range(0, SpeedTypes.Length);
        check_speed = SpeedTypes[speedtype_id];
        label.text = check_speed.ToString();
        the_sign.SetActive(true);
        gameObject.SetActive(true);
        active = true;
        StartCoroutine("cr_Start");
    }

    /// <summary>
    /// Чтобы не сразу оштрафовывало
    /// </summary>
    IEnumerator cr_Start()
    {
        started = false;
        for (int i = 0; i < 5; i++)
        {
            the_sign.SetActive(false);
            yield return new WaitForSeconds(1f);
            the_sign.SetActive(true);
            yield return new WaitForSeconds(1f);
        }
        started = true;
    }

    public void Hide()
    {
        active = false;
        StopAllCoroutines();
        gameObject.SetActive(false);
        the_sign.SetActive(false);
    }

    public bool Active
    {
        get { return active; }
    }

    public bool BrakeLimit()
    {
        // The check is strictly greater, so driving exactly at the limit, such as 50 at a 50 sign,
        // is not a breach.
        return MainController.Instance.kmh > check_speed;
    }

    void Update()
    {
        if (!active)
            return;
        if (started && BrakeLimit() && OnBrake != null)
            OnBrake();
    }

    public event Action OnBrake;
    public event Action OnTime;
}
