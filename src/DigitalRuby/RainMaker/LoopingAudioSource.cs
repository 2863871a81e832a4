/*
 * Loops one clip on an AudioSource that it adds to the given script's GameObject, and fades it in
 * and out. Play and Stop only set a target volume. Update must be called every frame to move the
 * volume toward that target and to halt playback once a fade out is nearly silent.
 */
using UnityEngine;

namespace DigitalRuby.RainMaker
{
    public class LoopingAudioSource
    {
        public AudioSource AudioSource { get; private set; }
        public float TargetVolume { get; private set; }

        public LoopingAudioSource(MonoBehaviour script, AudioClip clip)
        {
            AudioSource = script.gameObject.AddComponent<AudioSource>();
            AudioSource.loop = true;
            AudioSource.clip = clip;
            AudioSource.Stop();
            TargetVolume = 1.0f;
        }

        public void Play(float targetVolume)
        {
            if (!AudioSource.isPlaying)
            {
                // Starts from silence only when the source was idle. A source that is still fading
                // out keeps its current volume and turns back toward the new target.
                AudioSource.volume = 0.0f;
                AudioSource.Play();
            }
            TargetVolume = targetVolume;
        }

        public void Stop()
        {
            TargetVolume = 0.0f;
        }

        public void Update()
        {
            if (AudioSource.isPlaying)
            {
                // Moves by a deltaTime share of the remaining gap. At 60 fps that is about 1/60
                // per frame, for example from 0 toward 1 the volume goes to 0.0167, so the fade
                // slows as it nears the target.
                float v = Mathf.Lerp(AudioSource.volume, TargetVolume, Time.deltaTime);
                AudioSource.volume = v;
                if (TargetVolume == 0.0f && v < 0.01f)
                {
                    AudioSource.Stop();
                }
            }
        }
    }
}
