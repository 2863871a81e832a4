/*
 * Writes one value of the daily reward state, chosen by currentType, into the Text on the same
 * object each time RunMethod is called. When RunMethod is called is left to the RunOnState base.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardText : VALRABEX.Utils.RunOnState
    {
        private Text _text;             // Компонент Text
        public InfoType currentType;    // Текущий процесс
        public enum InfoType
        {
            Money,
            TimeToReward,
            TimeToCountdown,
            Now,
            lastDailyReward,
            nextDailyReward,
            nextCountdownStart,
            rewardDaysCount
        }
        private TimeSpan time;          // Время
        public void Awake()
        {
            base.Awake();
            // Caches the Text component once, and RunMethod writes to it directly, so the object
            // must carry a Text.
            if(_text == null)
            {
                _text = GetComponent<Text>();
            }
        }
        /// <summary>
        /// Процесс
        /// </summary>
        public override void RunMethod()
        {
            switch (currentType)
            {
                case InfoType.Money:
                    // Money and Now go through DailyRewardScript.instance, so a DailyRewardScript
                    // must be in the scene; the other cases read static members.
                    _text.text = string.Format("Money {0}", DailyRewardScript.instance.money.ToString());
                    break;
                case InfoType.TimeToReward:
                    time = DailyRewardScript.GetTimeToReward();
                    // Only the Hours, Minutes and Seconds parts are shown, so 1 day 2 h 3 min 4 s
                    // reads 02:03:04. Once the reward time has passed the parts print negative, so
                    // minus five minutes reads 00:-05:00.
                    _text.text = string.Format("TimeToReward: {0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
                    break;
                case InfoType.TimeToCountdown:
                    time = DailyRewardScript.GetTimeToCountdown();
                    _text.text = string.Format("TimeToCountdown: {0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
                    break;
                case InfoType.Now:
                    _text.text = string.Format("Now: {0}", DailyRewardScript.instance.now.ToString());
                    break;
                case InfoType.lastDailyReward:
                    _text.text = string.Format("lastDailyReward: {0}", DailyRewardScript.lastDailyReward.ToString());
                    break;
                case InfoType.nextDailyReward:
                    _text.text = string.Format("nextDailyReward: {0}", DailyRewardScript.nextDailyReward.ToString());
                    break;
                case InfoType.nextCountdownStart:
                    _text.text = string.Format("nextCountdownStart: {0}", DailyRewardScript.nextCountdownStart.ToString());
                    break;
                case InfoType.rewardDaysCount:
                    _text.text = string.Format("rewardDaysCount: {0}", DailyRewardScript.rewardDaysCount);
                    break;

            }
        }
    }
}
