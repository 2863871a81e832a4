/*
 * Holds the rate-us window. Rating opens the store page and records "RateUs", so that the game
 * stops asking; the e-mail button opens a mail to the developers.
 */
using UnityEngine;

namespace TalroDor.VSRATE
{
    public class RateUsManager : MonoBehaviour
    {
        public GameObject rateUsWindow;
        public string email;
        public string emailSubject = "Feedback";

        static RateUsManager instance;

        private void Awake()
        {
            instance = this;
        }

        public static void ShowRateUsMessage()
        {
            ShowRateUs(true);
        }

        public static void HideRateUsWindows()
        {
            ShowRateUs(false);
        }

        public static void ShowRateUs(bool show)
        {
            instance.rateUsWindow.SetActive(show);
        }

        public static bool RateUsIsVisible()
        {
            return instance.rateUsWindow.activeSelf;
        }

        public static void OpenRateUsURL()
        {
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
            PlayerPrefs.SetInt("RateUs", 1);
            HideRateUsWindows();
        }

        public static void SendEmail()
        {
            Application.OpenURL("mailto:" + instance.email + "?subject=" + System.Uri.EscapeDataString(instance.emailSubject));
        }
    }
}
