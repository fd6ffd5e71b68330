using UnityEngine;

// The game's ads facade over the AdsorbProjector of the current scene; screen and button events go to analytics.
public static class AdsManager {
	public static bool isShowingAds = false;
	public static string curScene = string.Empty;
	public static int curLevel = 0;
	public static AdsorbProjector adsorbProjectorInstance = null;

	public static void ReportEvent(string eventName) {
		TrackMgr.Track("Event", eventName, curScene, 1);
	}

	public static void SetCurrentScreen(string scene, int level) {
		curScene = scene ?? string.Empty;
		curLevel = level;
		if (!string.IsNullOrEmpty(curScene)) TrackMgr.Track("Screen", curScene, "Level " + level, 1);
	}

	public static void SetAdsorbProjector(AdsorbProjector projector) {
		adsorbProjectorInstance = projector;
	}

	public static void ClearAdsorbProjector() {
		adsorbProjectorInstance = null;
	}

	// a battle offers to double its rewards with a success ad
	public static void PrepareGameAds() {
		if (adsorbProjectorInstance != null && !adsorbProjectorInstance.isAdsorbSuccessRewardedAdReady) {
			adsorbProjectorInstance.LoadSuccessAd(adsorbProjectorInstance.lastSuccessAdMessage, adsorbProjectorInstance.lastSuccessAdReward, null);
		}
	}

	// PvP offers a helper ad
	public static void PreparePVPAds() {
		if (adsorbProjectorInstance != null && !adsorbProjectorInstance.isAdsorbHelperRewardedAdReady) {
			adsorbProjectorInstance.LoadHelperAd(adsorbProjectorInstance.lastHelperAdMessage, adsorbProjectorInstance.lastHelperAdReward, adsorbProjectorInstance.lastHelperAdInstruction, null);
		}
	}

	public static bool CanHaveDoubleRewards() {
		return adsorbProjectorInstance != null && adsorbProjectorInstance.isAdsorbSuccessRewardedAdReady;
	}
}
