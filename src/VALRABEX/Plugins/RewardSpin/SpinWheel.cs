/*
 * Spins the wheel after a completed rewarded ad: it turns at the setup's speed, slowing down over a
 * duration between the setup's bounds, and stops on the slot that GetRandItem picked. The slot is
 * stored in RewardSpinScript.itemNumber before the UI is told that the spin is over.
 */
using UnityEngine;
using System.Collections;

namespace VALRABEX.Plugins.RewardSpin
{
    public class SpinWheel : MonoBehaviour
    {
        bool spinning;

        public void StartSpin()
        {
            if (spinning) return;
            StartCoroutine(Spin());
        }

        IEnumerator Spin()
        {
            spinning = true;
            SpinWheelSetup setup = RewardSpinScript.instance.spinWheelSetup;
            int item = setup.GetRandItem();
            float duration = Random.Range(setup.spinDurationMin, setup.spinDurationMax);
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                transform.Rotate(0f, 0f, -setup.speed * (1f - t / duration) * Time.deltaTime);
                yield return null;
            }
            transform.localEulerAngles = new Vector3(0f, 0f, 360f / setup.rewardsList.Length * item);
            spinning = false;
            RewardSpinScript.instance.itemNumber = item;
            RewardSpinUIHandler.instance.SpinCompleted();
        }
    }
}
