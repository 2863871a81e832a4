/*
 * Shows the rain by RainIntensity (0 for none, up to 1): the rain object is on while it rains, and
 * the rain sound loops through LoopingAudioSource at that volume.
 */
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class RainScript : MonoBehaviour
    {
        public float RainIntensity;
        public GameObject RainFall;
        public AudioClip RainSound;

        LoopingAudioSource audioRain;

        void Start()
        {
            audioRain = new LoopingAudioSource(this, RainSound);
        }

        void Update()
        {
            RainFall.SetActive(RainIntensity > 0f);
            if (RainIntensity > 0f)
            {
                audioRain.Play(RainIntensity);
            }
            else
            {
                audioRain.Stop();
            }
            audioRain.Update();
        }
    }
}
