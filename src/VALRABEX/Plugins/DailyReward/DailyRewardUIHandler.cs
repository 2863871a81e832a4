/*
 * Draws stars and reward text for a streak day, opens the panel with a sound, and on close asks
 * DailyRewardScript to pay. The debug buttons work only in debug builds. They clear prefs, reset
 * the claim, or move the script's now forward, then redraw with countDay, which only Start reads
 * from the stored streak.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace VALRABEX.Plugins.DailyReward
{
    public class DailyRewardUIHandler : MonoBehaviour
    {
        [Header("Главная панель")]
        public GameObject panel;
        [Header("Проверочная панель")]
        public GameObject debugPanel;
       
        [Header("Звук")]
        public AudioSource audioSource;

        [Header("Звезды")]
        public Image[] stars;

        [Header("Заголовки")]
        public Text SubTitle;                           // Большой заголовок в окне

        public Text DailyCount;                         // Количество полученных монет
        [Header("")]
        [Tooltip("В {0} подставится цифровое значение")]
        public string subTitleValue = "CONGRATULATIONS, TODAY YOU HAVE WON {0}!";

        [HideInInspector] public int countDay = 1;      // Щлчетчик дней
        public int countDayMax = 7;                     // Максимальное количество бонусов

        private static DailyRewardUIHandler _instance;  // Статический доступ
        /// <summary>
        /// DailyRewardScript.Awake may set this to an Inspector-assigned handler; otherwise the
        /// first read finds one by type.
        /// </summary>
        public static DailyRewardUIHandler instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DailyRewardUIHandler>();
                }
                return _instance;
            }
            set
            {
                _instance = value;
            }
        }

        private void Start()
        {
            countDay = DailyRewardScript.rewardDaysCount;
            UpdateUI();
        }

        /// <summary>
        /// Обновление интерфейса
        /// </summary>
        public void UpdateUI()
        {
            UpdateUI(countDay);
        }

        /// <summary>
        /// Обновление интерфейса с указанием дня
        /// </summary>
        /// <param name="day"></param>
        public void UpdateUI(int day)
        {
            SetStars(day);
            if (SubTitle)
            {
                SetReward(day);
            }
        }
        /// <summary>
        /// Проверка на доступность награды
        /// </summary>
        public void OnClaimClick()
        {
            // The check may itself change stored state, clearing the claimed flag or resetting the
            // streak to day 1.
            if (DailyRewardScript.instance.CheckDailyReward())
            {
                SetActive(true);
            }
        }

        /// <summary>
        /// Закрыть окно
        /// </summary>
        public void OnCloseClick()
        {
            // Closing is what pays: ApplyReward adds coins only if its own check still finds the
            // reward available.
            DailyRewardScript.instance.ApplyReward();
            SetActive(false);
        }

        /// <summary>
        /// Задать количество звезд
        /// </summary>
        /// <param name="count"></param>
        public void SetStars(int count)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // With count 3 and seven stars, indices 0-2 are shown and 3-6 are hidden. Parents
                // are activated only below countDayMax and deactivated only above it, so with the
                // default 7 the parent at index 7 is never changed here.
                if(i < count) // Если номер меньше чем день
                {
                    stars[i].enabled = true;                                                    // Активация картинки
                    if (i < countDayMax)
                    {
                        stars[i].transform.parent.gameObject.SetActive(true);
                    }
                }
                else                        // Если номер больше чем день
                {
                    stars[i].enabled = false;                                                    // Выключение картинки
                    if (i > countDayMax)
                    {
                        stars[i].transform.parent.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Логика заголовка
        /// </summary>
        /// <param name="day"></param>
        public void SetReward(int day)
        {
            // Uses the same clamped table as the payment, so day 3 shows 300 in both texts;
            // DailyCount must be assigned, since UpdateUI checks only SubTitle.
            var dayCount = DailyRewardScript.instance.GetRewardCount(day);  // Получить значение выбройно дня
            SubTitle.text = string.Format(subTitleValue, dayCount);         // Сформировать текст
            DailyCount.text = dayCount.ToString();                          // Отобразить Количество монет
        }

        /// <summary>
        /// Открыть/Скрыть окно
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            if (active)             // Если включить
            {
                panel.SetActive(true);
                audioSource.Play();
            }
            else                    //Если выключить
            {
                panel.SetActive(false);
            }
        }

        /// <summary>
        /// Удаление PlayerPrefs
        /// </summary>
        public void OnClearPrefs()
        {
            if (Debug.isDebugBuild)
            {
                // Deletes every PlayerPrefs key, including other scripts' keys such as the
                // banner's "showPromo" flag.
                PlayerPrefs.DeleteAll();
            }
        }

        /// <summary>
        /// Сбросить настройки
        /// </summary>
        public void OnResetClick()
        {
            if (Debug.isDebugBuild)
            {
                // With now still today, the next check sees zero days and an unclaimed reward, so
                // the reward is offered again; the streak day is left as stored.
                DailyRewardScript.lastDailyReward = DateTime.Today;
                DailyRewardScript.isDailyRewardClaimed = false;
                UpdateUI();
            }

        }

        /// <summary>
        /// Прибавить 1 дней
        /// </summary>
        public void OnAddDayClick()
        {
            if (Debug.isDebugBuild)
            {
                // Only CheckDailyReward and ApplyReward see this shifted date; the static timers
                // keep using the real clock.
                DailyRewardScript.instance.now = DailyRewardScript.instance.now.AddDays(1);
                UpdateUI();
            }
        }

        /// <summary>
        /// Прибавить 1 часов
        /// </summary>
        public void OnAddHourClick()
        {
            if (Debug.isDebugBuild)
            {
                // An hour off midnight makes days passed fractional: a last claim on day D with
                // now at D plus 1 h gives about 0.04 days, which is neither 1 nor at most 0, so
                // the next check resets the streak.
                DailyRewardScript.instance.now = DailyRewardScript.instance.now.AddHours(1);
                UpdateUI();
            }
        }

    }
}
