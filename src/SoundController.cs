/*
 * Plays door, announcement, station and tunnel sounds when the game calls it. CloseDoors plays the
 * announcement, waits half a second, plays the door sound and only then runs the passed action, so
 * the doors shut after the warning. Entering a station fades the tunnel sound out and starts
 * random station sounds that alternate between the first two clips. Leaving fades the tunnel sound
 * back in to 0.5.
 */
using UnityEngine;
using System.Collections;

public class SoundController : MonoBehaviour {
    public AudioSource doors_open;
    public AudioSource doors_close;


    public AudioSource doors_open_announce;
    public AudioSource doors_close_announce;

    public AudioSource tunnel;
    public AudioSource[] random_station;

    bool train_stop = true;
    bool on_station;
    float speed;

    bool axelerating;
    float max_axelerating_speed;

    public void OpenDoors()
    {
        StartCoroutine("cr_OpenDoors");
    }
    IEnumerator cr_OpenDoors()
    {
        doors_open.Play();
        yield return new WaitForSeconds(1f);
    }

    public void CloseDoors(System.Action close_doors_methos)
    {
        StartCoroutine(cr_CloseDoors(close_doors_methos));
    }
    IEnumerator cr_CloseDoors(System.Action close_doors_methos)
    {
        doors_close_announce.Play();
        yield return new WaitForSeconds(0.5f);
        doors_close.Play();
        close_doors_methos();
    }

    public void EnterStation()
    {
        on_station = true;
        StartCoroutine("cr_LeaveTunnel");
        StartCoroutine("cr_OnStation");
    }

    public void LeaveStation()
    {
        on_station = false;
        StopCoroutine("cr_OnStation");
        StartCoroutine("cr_EnterTunnel");
    }

    bool cycle_bool;

    IEnumerator cr_OnStation()
    {
        // The first station sound comes after 4 to 7 whole seconds, since the integer Random.Range
        // excludes its maximum. Later ones play every 30 to 39 seconds while on_station stays
        // true.
        yield return new WaitForSeconds(Random.Range(4, 8));
        random_station[cycle_bool ? 0 : 1].Play();
        cycle_bool = !cycle_bool;

        while (on_station)
        {
            yield return new WaitForSeconds(Random.Range(30, 40));
            if(!on_station)break;
            random_station[cycle_bool ? 0 : 1].Play();
            cycle_bool = !cycle_bool;
        }
    }

    IEnumerator cr_EnterTunnel()
    {
        float vol = 0.0f;
        // Volume rises by deltaTime/5 per frame and reaches 0.5 in about 2.5 s. cr_LeaveTunnel
        // does the same in reverse.
        while(vol<0.5)
        {
            tunnel.volume = vol;
            yield return null;
            vol += Time.deltaTime/5f;
        }
    }

    IEnumerator cr_LeaveTunnel()
    {
        float vol = 0.5f;
        while(vol>0f)
        {
            tunnel.volume = vol;
            yield return null;
            vol -= Time.deltaTime / 5f;
        }
    }
}
