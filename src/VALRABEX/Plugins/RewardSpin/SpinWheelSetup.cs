/*
 * Stores the wheel's rewards and spin limits as an asset and picks a winning slot, either weighted
 * by each item's chance or uniformly.
 */
using UnityEngine;

namespace VALRABEX.Plugins.RewardSpin
{
    public class SpinWheelSetup : ScriptableObject
    {
        [Header("Награды")]
        public RewardItem[] rewardsList;

        [Header("Скорость вращения")]
        public int speed;
        [Header("Границы продолжительности вращения")]
        public int spinDurationMin, spinDurationMax;

        [Header("Использовать ли шансы")]
        public bool useChances = true;

        public int GetReward(int id)
        {
            // Clamps id: with three rewards, -1 reads slot 0 and 7 reads slot 2.
            return rewardsList[Mathf.Clamp(id, 0, rewardsList.Length - 1)].count;
        }
        public int GetRandItem()
        {
            if (useChances)
            {
                // Weighted pick: chances 50, 30 and 20 give a roll from 0 to 99. A roll of 65
                // misses slot 0's range of 0 to 49 and lands in slot 1's range of 50 to 79.
                int _overSum = Random.Range(0, GetTotalChanceSum());
                int _testSum = 0;
                for (int i = 0; i < rewardsList.Length; i++)
                {
                    if ((_testSum <= _overSum) && (_overSum < _testSum + rewardsList[i].chance))
                    {
                        return i;
                    }
                    _testSum += rewardsList[i].chance;
                }
            }
            else
            {
                return Random.Range(0, rewardsList.Length);
            }
            // When every chance is 0, the roll is 0, no slot has a non-empty range, and slot 0 is
            // returned.
            return 0;
        }

        private int GetTotalChanceSum()
        {
            int sum = 0;
            for (int i = 0; i < rewardsList.Length; i++)
            {
                sum += rewardsList[i].chance;
            }
            return sum;
        }
    }
}
