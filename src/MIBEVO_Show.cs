/*
 * Shows the ads that MIBEVO_Init's SDK fetches: ShowNow an interstitial, ShowIncentivized a
 * rewarded ad, whose end is told through the static IncentivizedComplited and
 * IncentivizedIncomplited events. Each shown ad is fetched again for the next time.
 */
using System;
using UnityEngine;
using Heyzap;

public class MIBEVO_Show : MonoBehaviour {
	public static MIBEVO_Show Instance;

	public static event Action IncentivizedComplited;
	public static event Action IncentivizedIncomplited;

	public static bool IncentivizedAvailable {
		get { return HZIncentivizedAd.IsAvailable(); }
	}

	void Awake () {
		Instance = this;
		HZIncentivizedAd.SetDisplayListener(OnIncentivizedState);
		HZIncentivizedAd.Fetch();
	}

	public void ShowNow () {
		if (HZInterstitialAd.IsAvailable()) {
			HZInterstitialAd.Show();
		}
		HZInterstitialAd.Fetch();
	}

	public void ShowIncentivized () {
		if (HZIncentivizedAd.IsAvailable()) {
			HZIncentivizedAd.Show();
		}
	}

	void OnIncentivizedState (string state, string tag) {
		if (state == "incentivized_result_complete") {
			if (IncentivizedComplited != null) IncentivizedComplited();
		} else if (state == "incentivized_result_incomplete") {
			if (IncentivizedIncomplited != null) IncentivizedIncomplited();
		}
		HZIncentivizedAd.Fetch();
	}
}
