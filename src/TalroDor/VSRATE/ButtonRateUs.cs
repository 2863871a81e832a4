using UnityEngine;

namespace TalroDor.VSRATE
{
    public class ButtonRateUs : MonoBehaviour {

        public void OnClikedRateUs()
        {
            RateUsManager.OpenRateUsURL();
        }
    }
}
