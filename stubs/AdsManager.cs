// Stand-in for the AdsManager scene object and the AdMob interstitial that it shows: showing is a log line.
using UnityEngine;

public class AdsManager : MonoBehaviour {
	void ShowAdmobAd () {
		Debug.Log ("shows the AdMob interstitial");
	}
}
