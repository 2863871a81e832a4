/*
 * Tracks a seven-day login streak in stored prefs. CheckDailyReward compares the adjustable date
 * now with lastDailyReward to decide whether a reward is due, and it resets the streak after a
 * gap. ApplyReward pays the current day's amount, advances the count and stamps the claim. The UI
 * handler calls both, so CheckDailyReward usually runs twice per claim: once to open the window
 * and once inside ApplyReward. The static timing helpers use the real clock, not now.
 */
using VALRABEX.Utils;
using System;
using UnityEngine;

namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardScript : MonoBehaviour
    {
        /// <summary>
        /// Монеты времени
        /// </summary>
        public int money
        {
            get
            {
                return PlayerPrefsEx.GetInt("money", 0);
            }
            set
            {
                PlayerPrefsEx.SetInt("money", value);
            }
        }

        /// <summary>
        /// Упровления всплывающим окном
        /// </summary>
        public bool showAtStart = true;

        /// <summary>
        /// Отладочная панель ( доступна только в Debug режиме)
        /// </summary>
        public bool showDebugPanel = false;

        /// <summary>
        /// Время последней награды
        /// </summary>
        public static DateTime lastDailyReward
        {
            // When nothing is stored this reads as today, so a first launch sees zero days passed
            // and an unclaimed reward.
            get { return PlayerPrefsEx.GetDateTime("CheckDailyReward", DateTime.Today); }
            set { PlayerPrefsEx.SetDateTime("CheckDailyReward", value); }
        }

        /// <summary>
        /// Время задержки перед наградой
        /// </summary>
        public static DateTime nextDailyReward
        {
            get { return lastDailyReward.AddDays(1); }
        }

        /// <summary>
        /// Время запуска анимации показа награды
        /// </summary>
        public static DateTime nextCountdownStart
        {
            get { return PlayerPrefsEx.GetDateTime("nextCountdownStart", DateTime.Now); }
            set { PlayerPrefsEx.SetDateTime("nextCountdownStart", value); }
        }

        /// <summary>
        /// Количество получаемых монет
        /// </summary>
        public int[] dailyRewardWeek = { 100,200,300,400,500,600,700};

        /// <summary>
        /// Текущей дата
        /// </summary>
        public DateTime now = DateTime.Today;

        /// <summary>
        /// Количество взятых дней награды
        /// </summary>
        public static int rewardDaysCount
        {
            get
            {
                var rewardDaysCount = PlayerPrefsEx.GetInt("CheckDailyRewardDays", 1);
                // After day 7 is claimed the stored value becomes 8, which reads back as 1, so the
                // streak starts over; the stored 8 stays until the next write.
                if(rewardDaysCount > 7)
                {
                    rewardDaysCount = 1;
                }
                return rewardDaysCount;
            }
            set { PlayerPrefsEx.SetInt("CheckDailyRewardDays", value); }
        }

        /// <summary>
        /// Прошел ли день для проверки на доступность награды
        /// </summary>
        private DateTime NextClaimDay;

        /// <summary>
        /// Награждение
        /// </summary>
        public static bool isDailyRewardAvaliable;

        public static bool isDailyRewardClaimed
        {
            get { return PlayerPrefsEx.GetBool("IsDailyRewardClaimed", false); }
            set { PlayerPrefsEx.SetBool("IsDailyRewardClaimed", value); }
        }

        public DailyRewardUIHandler dailyRewardUIHandler;
        private static DailyRewardScript _instance;

        /// <summary>
        /// Публичный доступ к классу
        /// </summary>
        public static DailyRewardScript instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DailyRewardScript>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            now = DateTime.Today;
            if (dailyRewardUIHandler != null)  // Если интерфейс задан вручную
            {
                // Lets a handler assigned in the Inspector take over the static instance before
                // any lookup by type.
                DailyRewardUIHandler.instance = dailyRewardUIHandler; // Устанавливаем его в DailyRewardUIHandler
            }
        }

        private void Start()
        {
            if (showAtStart)
            {
                CheckAndShow();
            }

            if (Debug.isDebugBuild && showDebugPanel)    // Если включен Debug режим и доступ к Отладочному окно
            {
                // Reaches the debug panel through DailyRewardUIHandler.instance, so a handler must
                // exist in the scene.
                DailyRewardUIHandler.instance.debugPanel.SetActive(true);    // Активируем Отладочное окно
            }
        }

        /// <summary>
        /// Проверяет на готовность награды и выводит данные на интерфейс
        /// </summary>
        public void CheckAndShow()
        {
            if (CheckDailyReward())
            {
                DailyRewardUIHandler.instance.SetActive(true);
                DailyRewardUIHandler.instance.UpdateUI(rewardDaysCount);
            }
        }

        /// <summary>
        /// Проверка награды
        /// </summary>
        /// <returns></returns>
        public bool CheckDailyReward()
        {
            DateTime lastDay = lastDailyReward;
            // Both dates are normally midnights, because now starts as Today and is stored as the
            // last claim, so TotalDays is a whole number; a shift by hours gives a fraction that
            // matches neither of the first two branches.
            TimeSpan daysPassed = now - lastDay;

            // The last claim was yesterday. Claimed is cleared here, and a second check on the same
            // day offers the same reward again.
            if (daysPassed.TotalDays == 1) // Если получил за предыдущий день
            {
                isDailyRewardAvaliable = true;
                isDailyRewardClaimed = false;
            }
            else if (daysPassed.TotalDays <= 0)   // Если последний день = настоящему дню
            {
                // Same day, or now earlier than the last claim: the reward is available only while
                // today's reward is unclaimed.
                if (!isDailyRewardClaimed)
                {
                    isDailyRewardAvaliable = true;
                }
                else
                {
                    isDailyRewardAvaliable = false;
                }
            }
            else                                    // Если прошло много дней
            {
                // Any other gap, e.g. 2 days or 1.5 days, restarts the streak at day 1 and offers
                // that day's reward.
                rewardDaysCount = 1;
                isDailyRewardAvaliable = true;
            }

            return isDailyRewardAvaliable;          // Вернуть решение о награде
        }

        /// <summary>
        /// Обработка текущей награды
        /// </summary>
        public void ApplyReward()
        {
            // The day is read before CheckDailyReward runs, so even if that check writes 1, the
            // payment and the new count come from this earlier value: stored day 3 pays 300 and
            // stores 4.
            var day = rewardDaysCount;              // Текущий день
            if (CheckDailyReward())                 // Если день готов к получению
            {
                AddMoney(GetRewardCount(day));      // Додавить деньги
                day++;                              // Увеличить день
                lastDailyReward = now;              // Задать время текущее как полученное
                rewardDaysCount = day;              // Задать текущий день
                isDailyRewardClaimed = true;        // Задать статус как "Получено"
            }
        }

        /// <summary>
        /// Додавить деньги
        /// </summary>
        /// <param name="count"></param>
        public void AddMoney(int count)
        {
            // Adds to both this script's money pref and StaticData.gold, then calls GoldUpgrade on
            // a MenuController, which must exist in the scene.
            money += count;
            StaticData.gold += count;
            FindObjectOfType<MenuController>().GoldUpgrade();
            Debug.Log("Добавлено " + count + " монет");
        }

        /// <summary>
        /// Возвращаемые количество монет
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public int GetRewardCount(int day)
        {
            // The index is clamped, so day 0 or less pays the first entry and day 9 pays the last.
            return dailyRewardWeek[Mathf.Clamp(day - 1 , 0, dailyRewardWeek.Length - 1)];
        }
        #region Static
        /// <summary>
        /// Готова ли награда
        /// </summary>
        /// <returns>True/False</returns>
        public static bool IsRewardAvailable()
        {
            // True once the real clock reaches one day after the last claim; GetTimeToReward turns
            // negative after that point.
            return GetTimeToReward().TotalSeconds <= 0;
        }
        /// <summary>
        /// Выполняется ли перязка монет
        /// </summary>
        /// <returns>True/False</returns>
        public static bool IsCountingDown()
        {
            // True while the reward is still ahead but nextCountdownStart has passed; with nothing
            // stored, nextCountdownStart reads as the current moment.
            return GetTimeToReward().TotalSeconds > 0 && GetTimeToCountdown().TotalSeconds <= 0;
        }

        /// <summary>
        /// Вернуть время до награждения
        /// </summary>
        /// <returns>TimeSpan</returns>
        public static TimeSpan GetTimeToReward()
        {
            return nextDailyReward.Subtract(DateTime.Now);
        }

        /// <summary>
        /// Вернуть время до запуска анимации показа награды
        /// </summary>
        /// <returns>TimeSpan</returns>
        public static TimeSpan GetTimeToCountdown()
        {
            return nextCountdownStart.Subtract(DateTime.Now);
        }
        #endregion

    }
}
