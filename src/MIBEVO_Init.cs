/*
 * On Awake, starts Heyzap ads with the no-options flag, optionally opens the mediation test suite,
 * then fetches an interstitial.
 */
using UnityEngine;
using System. Collections.Generic;
using FyberPlugin;


public class MIBEVO_Init : MonoBehaviour {
	public bool test_ads = false;
    // Use this for initialization
    void Awake () {
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
		if(test_ads)
		{
			Heyzap.HeyzapAds.ShowMediationTestSuite ();
		}
        Heyzap.HZInterstitialAd.Fetch();
    }
}
