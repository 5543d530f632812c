// Stand-in for the ad service's manager (heyZapManager). No ad network is reached: an interstitial
// asked for is only printed, and no rewarded ad is ready unless a test sets rewardAvailable.
using System;
using UnityEngine;

public class heyZapManager : MonoBehaviour {
	public bool rewardAvailable;

	public void showInterstitial () {
		Console.WriteLine ("Ads: interstitial asked for");
	}

	public bool isRewardAvailable () {
		return rewardAvailable;
	}
}
