/*
 * Toggles the rate-us window on click: it shows the window when hidden and hides it when shown.
 * Update rewrites the label each frame to match whether the window is visible.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TalroDor.VSRATE
{
    public class ButtonShowRatingWindows : MonoBehaviour
    {
        public Text text ;

        private void Update()
        {
            SetText();
        }
        public void OnClicked()
        {
             RateUsManager.ShowRateUs(!RateUsManager.RateUsIsVisible());
        }
         void SetText()
        {
            if (RateUsManager.RateUsIsVisible())
            {
                text.text ="Hide Rating Windows";
            }
            else {
                text.text ="Show Rating Windows";
            }
        }
    }
}
