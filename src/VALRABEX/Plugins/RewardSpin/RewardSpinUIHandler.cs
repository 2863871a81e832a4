/*
 * Runs the fortune wheel's interface. Init shows the coin total and wires the buttons: a wheel
 * button opens the panel, and the spin button locks itself and requests a rewarded ad. A completed
 * ad starts the SpinWheel found in the scene, while an unfinished ad reopens the panel as a fresh
 * round. SpinCompleted then shows the win or lose popup for the slot in
 * RewardSpinScript.itemNumber. Closing works back one layer at a time: popups first, then the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VALRABEX.Plugins.RewardSpin
{
    public class RewardSpinUIHandler : MonoBehaviour
    {
        [Header("Кнопка колеса фортуны")]
        public Button[] spinWheelBtn;
        [Header("Деньги")]
        public Text moneyText;
        [Header("Кнопка вращения")]
        public Button spinBtn;
        [Header("Главная панель")]
        public GameObject panel;
        [Header("Окно выйгрыша")]
        public GameObject popupWin;
        public Text textTitle;
        public Text textCount;
        public string[] formatTitle;
        [Header("Окно проигрыша")]
        public GameObject popupLose;
        [Header("Звук монет")]
        public AudioSource soundCoins;

        /// <summary>
        /// Assigned by RewardSpinScript.Awake; otherwise found lazily in the scene.
        /// </summary>
        private static RewardSpinUIHandler _instance;
        public static RewardSpinUIHandler instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<RewardSpinUIHandler>();
                    return _instance;
            }
            set
            {
                _instance = value;
            }
        }
        public void Init()
        {
            moneyText.text = StaticData.gold.ToString();
            if (spinBtn)
            {
                foreach (Button spinWheelBtn in spinWheelBtn)
                {
                    spinWheelBtn.onClick.AddListener(InitSpin);
                    spinWheelBtn.interactable = RewardSpinScript.instance.AdsAvailable;
                }
            }
            if (spinBtn)
            {
                spinBtn.onClick.AddListener(OnClickSpin);
                spinBtn.interactable = RewardSpinScript.instance.AdsAvailable;
            }
            // These events are static, so OnDestroy must remove both handlers, or the events would
            // still call into this destroyed object.
            MIBEVO_Show.IncentivizedComplited += ActivateSpin;
            MIBEVO_Show.IncentivizedIncomplited += InitSpin;
        }

        void OnDestroy()
        {
            MIBEVO_Show.IncentivizedComplited -= ActivateSpin;
            MIBEVO_Show.IncentivizedIncomplited -= InitSpin;
        }

        void InitSpin()
        {
            SetActive(true);
            RewardSpinScript.instance.StartCheckAds();
            // Resets the winning slot so that each new round starts from slot 0.
            RewardSpinScript.instance.itemNumber = 0;
        }

        public void OnClickSpin()
        {
            // Stays locked until CheckAds finds another ad available, so a second ad cannot be
            // requested in the meantime.
            spinBtn.interactable = false;
            MIBEVO_Show.Instance.ShowIncentivized();
        }
        public void OnCloseClick()
        {
            SetActive(false);
        }

        [ContextMenu("Spin!")]
        public void ActivateSpin()
        {
            SpinWheel spinWheel = FindObjectOfType<SpinWheel>();
            spinWheel.StartSpin();
        }
        public void SpinCompleted()
        {
            // Polling starts again so the spin button reopens for the next round once an ad is
            // ready.
            RewardSpinScript.instance.StartCheckAds();
            SetReward(RewardSpinScript.instance.itemNumber, RewardSpinScript.instance.rewardCount);

        }
        public void AddMoney(int count)
        {
            RewardSpinScript.instance.AddMoney(count);
            moneyText.text = StaticData.gold.ToString();
        }
        /// <summary>
        /// A count of 0 shows only the lose popup. Coins are not added here; AddMoney does that and
        /// refreshes the label.
        /// </summary>
        public void SetReward(int idItem, int count)
        {
            if (count == 0)
            {
                popupWin.SetActive(false);
                popupLose.SetActive(true);
            }
            else
            {
                // formatTitle needs two entries. With four slots, idItem 1 to 3 uses entry 1,
                // while idItem 0 or 4 uses entry 0; the count fills placeholder {0}.
                int formatNumber = 0;
                if (idItem > 0 && idItem < RewardSpinScript.instance.spinWheelSetup.rewardsList.Length)
                {
                    formatNumber = 1;
                }
                textTitle.text = string.Format(formatTitle[formatNumber], count);
                textCount.text = count.ToString();
                
                popupWin.SetActive(true);
                popupLose.SetActive(false);
                soundCoins.Play();
            }
        }

        public void SetActive(bool active)
        {
            if (active)
            {
                panel.SetActive(true);
            }
            else
            {
                // Closing takes two steps: a visible popup is hidden first, and only a later close
                // with no popup showing hides the panel.
                if (popupWin.activeSelf || popupLose.activeSelf)
                {
                    popupWin.SetActive(false);
                    popupLose.SetActive(false);
                }
                else
                {
                    panel.SetActive(false);
                }
            }
        }
    }
}
