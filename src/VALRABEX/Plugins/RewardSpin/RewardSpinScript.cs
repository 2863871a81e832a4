/*
 * Handles the reward side of the fortune wheel. It polls on a timer until a rewarded ad is
 * available and then unlocks the wheel buttons. It turns the winning slot in itemNumber into a
 * coin amount and adds won coins to StaticData.gold. RewardSpinUIHandler reaches this object
 * through the lazy singleton, both for ad state and money and to reset itemNumber to 0 and read it
 * after a spin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace VALRABEX.Plugins.RewardSpin
{
    [System.Serializable]
    public class RewardItem
    {
        public int count;
        public int chance;
    }
    public class RewardSpinScript : MonoBehaviour
    {
        [Header("Реклама")]
        public float delayCheck = 1f;
        [Header("Контроллер интерфейса")]
        public RewardSpinUIHandler rewardSpinUIHandler;
        [Header("Настройки колеса")]
        public SpinWheelSetup spinWheelSetup;
        internal int itemNumber;
        public bool AdsAvailable
        {
            get
            {
                return MIBEVO_Show.IncentivizedAvailable;
            }
        }
        internal int rewardCount
        {
            get
            {
                // GetReward clamps the index, so a value past either end of rewardsList still
                // returns the count of the first or last slot.
                return spinWheelSetup.GetReward(itemNumber);
            }
        }

        static RewardSpinScript _instance;
        public static RewardSpinScript instance
        {
            get
            {
                // The result is cached after the first search; if no instance is in the scene it
                // stays null and is searched for again on the next access.
                if (_instance == null)
                    _instance = FindObjectOfType<RewardSpinScript>();
                return _instance;
            }
        }

        void Awake()
        {
            if(rewardSpinUIHandler != null)
            {
                // The configured handler is registered as the UI singleton, so later lookups
                // through RewardSpinUIHandler.instance get this handler rather than one found by
                // search.
                RewardSpinUIHandler.instance = rewardSpinUIHandler;
                rewardSpinUIHandler.Init();
            }
        }

        void Start()
        {
            StartCheckAds();
        }

        public void StartCheckAds()
        {
            StartCoroutine(CheckAds());
        }
        IEnumerator CheckAds()
        {
            WaitForSeconds wfs = new WaitForSeconds(delayCheck);
            bool _available = false;
            // Checks every delayCheck seconds; the buttons keep the state Init gave them until an
            // ad is reported available, and then all of them are enabled together.
            while (!_available)
            {
                _available = AdsAvailable;
                yield return wfs;
            }
            if (rewardSpinUIHandler != null)
            {
                foreach (Button spinWheelBtn in rewardSpinUIHandler.spinWheelBtn)
                {
                    spinWheelBtn.interactable = _available;
                }
                rewardSpinUIHandler.spinBtn.interactable = _available;
            }
            else
            {
                Debug.LogError("Не указан контроллер интерфейсом для колеса фортуны!");
            }
            yield return 0;
        }
        public void ApplyReward()
        {
            rewardSpinUIHandler.AddMoney(rewardCount);
        }

        public void AddMoney(int count)
        {
            StaticData.gold += count;
            // Needs a MenuController in the scene, which refreshes its gold display here.
            FindObjectOfType<MenuController>().GoldUpgrade();
            Debug.Log("Добавлено " + count + " монет");
        }
    }
}
