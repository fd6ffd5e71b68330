/*
 * Drives three kinds of rewarded ads (success, helper, neutral) plus interstitials through the
 * AdsorbAds plugin, and keeps one public status flag per ad state for other code to poll. Update
 * runs a sequencer that allows only one load in flight at a time. It requests each rewarded type
 * that is not ready, then pauses WAIT_RELOAD_TIME seconds before the next pass. AdsorbEvents
 * callbacks are subscribed while the component is enabled. They end a load by clearing
 * isLoadingAds, step the sequencer when an ad is unavailable, and run the single stored load or
 * reward callback. The Show methods consume a ready ad and set AdsManager.isShowingAds, which the
 * dismiss, fail and grant handlers clear again.
 */
using UnityEngine;

public class AdsorbProjector : MonoBehaviour {
	/// <summary>
	/// Seconds the sequencer idles after a full pass before checking again. It is counted down with
	/// Time.deltaTime, so it runs in scaled game time: at the timeScale of 1.5 set by the settings
	/// close button, the 180 s pause ends after 120 real seconds.
	/// </summary>
	private const float WAIT_RELOAD_TIME = 180.0f;
	private const bool IS_LOAD_HELPER_ADS = true;
	private const bool IS_LOAD_SUCCESS_REWARDED_ADS = true;
	private const bool IS_LOAD_NEUTRAL_REWARDED_ADS = true;

	//events
	private System.Action onAdsLoaded = null;
	/// <summary>
	/// Reward callback of the ad being shown, held in one slot shared by all three rewarded types.
	/// Each Show call replaces it, and it is cleared after it runs or when the ad is dismissed or
	/// fails. onAdsLoaded likewise holds the one callback for the load in flight.
	/// </summary>
	private System.Action onAdsCompleteRewarded = null;

	//loading state
	private bool isLoadingAds = false;
	/// <summary>
	/// Sequencer position: 0 = success, 1 = helper, 2 = neutral. Any higher value makes LoadAds
	/// start the pause and reset it to 0. The Unavailable handlers also advance it.
	/// </summary>
	private int loadingAdType = 0;
	/// <summary>
	/// Seconds left before LoadAds resumes stepping; while this is positive the sequencer only
	/// counts it down.
	/// </summary>
	private float waitReload = 0;

	//statues
	public bool isAdsorbInterstitialAdsAvailable = false;
	public bool isAdsorbInterstitialAdsDismissed = false;
	public bool isAdsorbInterstitialAdsFailed = false;

	/// <summary>
	/// Per-type rewarded flags. The Load method of that type resets all five to false, and the
	/// matching handler then sets one. Ready is also cleared by the Show method and by dismissal.
	/// </summary>
	public bool isAdsorbSuccessRewardedAdReady = false;
	public bool isAdsorbSuccessRewardedAdUnavailable = false;
	public bool isAdsorbSuccessRewardedAdDismissed = false;
	public bool isAdsorbSuccessRewardedAdFailed = false;
	public bool isAdsorbSuccessRewardGranted = false;

	public bool isAdsorbHelperRewardedAdReady = false;
	public bool isAdsorbHelperRewardedAdUnavailable = false;
	public bool isAdsorbHelperRewardedAdDismissed = false;
	public bool isAdsorbHelperRewardedAdFailed = false;
	public bool isAdsorbHelperRewardGranted = false;
	
	public bool isAdsorbNeutralRewardedAdReady = false;
	public bool isAdsorbNeutralRewardedAdUnavailable = false;
	public bool isAdsorbNeutralRewardedAdDismissed = false;
	public bool isAdsorbNeutralRewardedAdFailed = false;
	public bool isAdsorbNeutralRewardGranted = false;

	// info
	public string loadedHelperState = "lose";

	// last loaded helper message
	public string lastSuccessAdMessage = "Want for more rewards?";
	/// <summary>
	/// Text of the most recent load request per type, lastSuccessAdMessage above included. Every
	/// Load call overwrites these, even a refused one, and the sequencer and dismiss handlers reuse
	/// them for automatic reloads.
	/// </summary>
	public string lastSuccessAdReward = "Double the rewards";
	public string lastHelperAdMessage = "Want for rewards?";
	public string lastHelperAdReward = "Get gold reward";
	public string lastHelperAdInstruction = "Tap to continue";
	public string lastNeutralAdMessage = "Want for rewards?";
	public string lastNeutralAdReward = "Get reward";

	//lifecycle functions
	// ------------------------------------------------------------------

	// install the projector to ad manager
	void Start () {
		// Registration with AdsManager is paired with ClearAdsorbProjector in OnDestroy.
		AdsManager.SetAdsorbProjector(this);
	}
	
	// uninstall the projector on destroy
	void OnDestroy() {
		AdsManager.ClearAdsorbProjector();
	}

	/// <summary>
	/// Update runs only while the component is enabled, the same window in which the AdsorbEvents
	/// handlers are subscribed.
	/// </summary>
	void Update() {
		//the projector would handle the ads loading so the not coding
		LoadAds();
	}

	// ads loading sequencer
	protected void LoadAds() {
		// Steps only when no load is in flight and the pause has run out. An issued load leaves
		// loadingAdType unchanged and sets isLoadingAds, so the sequencer waits. After the Ready
		// handler clears the flag, the same case finds the ad ready on the next frame and moves
		// on; the Unavailable handler moves on by itself. Example pass: success already ready → 1;
		// helper load issued and unavailable → 2; neutral load issued and ready → next frame 3 →
		// default starts the pause.
		if (!isLoadingAds && waitReload <= 0.0f) {
			switch (loadingAdType) {
				case 0:
					if (!isAdsorbSuccessRewardedAdReady) {
						Debug.Log("AdsorbProjector :: Loading success rewarded ad");
						// isLoadingAds was just checked false, so this call issues the load and
						// returns true. loadingAdType then stays on this case until a handler
						// reports back.
						if (!LoadSuccessAd(lastSuccessAdMessage, lastSuccessAdReward, null)) loadingAdType ++;
					} else loadingAdType ++;
					break;

				case 1:
					if (!isAdsorbHelperRewardedAdReady) {
						Debug.Log("AdsorbProjector :: Loading helper rewarded ad");
						
						if (!LoadHelperAd(lastHelperAdMessage, lastHelperAdReward, lastHelperAdInstruction, null)) loadingAdType ++;
					} else loadingAdType ++;
					break;

				case 2:
					if (!isAdsorbNeutralRewardedAdReady) {
						Debug.Log("AdsorbProjector :: Loading neutral rewarded ad");
						
						if (!LoadNeutralAd(lastNeutralAdMessage, lastNeutralAdReward, null)) loadingAdType ++;
					} else loadingAdType ++;
					break;
				
				// Reached once loadingAdType passes 2, whether every type was already ready or
				// loads were issued along the way.
				default:
					Debug.Log("AdsorbProjector :: wait for " + WAIT_RELOAD_TIME + "s for next ads load check");
					waitReload = WAIT_RELOAD_TIME;
					loadingAdType = 0;
					break;
			}
		} else if (waitReload > 0.0f) {
			// This branch also runs while a load is in flight; once the value reaches zero or
			// below, the first branch takes over.
			waitReload -= Time.deltaTime;
		}
	}

	// ads loaders
	// ------------------------------------------------------------------
	public bool LoadSuccessAd(string message, string reward, System.Action onLoaded, bool useGameGUI = false) {
		// Flags are reset before the in-flight check. A refused call therefore still leaves this
		// type's Ready flag false even if an ad was loaded, and the sequencer requests it again on
		// its next pass.
		isAdsorbSuccessRewardedAdReady = false;
		isAdsorbSuccessRewardedAdUnavailable = false;
		isAdsorbSuccessRewardedAdDismissed = false;
		isAdsorbSuccessRewardedAdFailed = false;
		isAdsorbSuccessRewardGranted = false;
		
		lastSuccessAdMessage = message;
		lastSuccessAdReward = reward;

		// Only one load of any type may be in flight. A caller's onLoaded is stored only when its
		// request is issued, and the next Ready handler runs it.
		if (!isLoadingAds) {
			isLoadingAds = true;
			onAdsLoaded = onLoaded;
			AdsorbAds.LoadSuccessAd(message, reward, false);
			// True means the request went to AdsorbAds; the outcome arrives later through the
			// Ready or Unavailable handler of this type.
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same pattern as LoadSuccessAd, with an instruction line that is also kept for reloads.
	/// </summary>
	public bool LoadHelperAd(string message, string reward, string instruction, System.Action onLoaded, bool useGameGUI = false) {
		isAdsorbHelperRewardedAdReady = false;
		isAdsorbHelperRewardedAdUnavailable = false;
		isAdsorbHelperRewardedAdDismissed = false;
		isAdsorbHelperRewardedAdFailed = false;
		isAdsorbHelperRewardGranted = false;

		lastHelperAdMessage = message;
		lastHelperAdReward = reward;
		lastHelperAdInstruction = instruction;

		if (!isLoadingAds) {
			isLoadingAds = true;
			onAdsLoaded = onLoaded;
			// The text placed before the reward is fixed here rather than taken from a parameter.
			AdsorbAds.LoadHelperAd(message, "Watch a short message and get", reward, instruction, false);
			return true;
		}
		return false;
	}

	public bool LoadNeutralAd(string message, string reward, System.Action onLoaded, bool useGameGUI = false) {
		isAdsorbNeutralRewardedAdReady = false;
		isAdsorbNeutralRewardedAdUnavailable = false;
		isAdsorbNeutralRewardedAdDismissed = false;
		isAdsorbNeutralRewardedAdFailed = false;
		isAdsorbNeutralRewardGranted = false;
	
		lastNeutralAdMessage = message;
		lastNeutralAdReward = reward;

		if (!isLoadingAds) {
			isLoadingAds = true;
			onAdsLoaded = onLoaded;
			AdsorbAds.LoadNeutralAd(message, reward, false);
			return true;
		}
		return false;
	}

	// ads show
	// ------------------------------------------------------------------
	public bool ShowInterstitialAds () {
		// Returns true without checking isAdsorbInterstitialAdsAvailable. Unlike the rewarded Show
		// methods it does not set AdsManager.isShowingAds, though the interstitial dismiss and
		// fail handlers clear it.
		Debug.Log("AdsManager: Showing interstitial ads");
		AdsorbAds.ShowInterstitialAd();
		return true;
	}

	
	/// <summary>
	/// Shows only an ad whose Ready flag is set, otherwise returns false and stores nothing.
	/// Clearing the flag first means a second call cannot show the same ad. onSuccess replaces any
	/// callback still stored from another type.
	/// </summary>
	public bool ShowSuccessRewardedAds (System.Action onSuccess = null) {
		Debug.Log("AdsManager: Showing success rewarded ads");
		
		if (isAdsorbSuccessRewardedAdReady) {
			onAdsCompleteRewarded = onSuccess;
			isAdsorbSuccessRewardedAdReady = false;
			AdsManager.isShowingAds = true;
			AdsorbAds.ShowSuccessAd();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same as ShowSuccessRewardedAds for the helper ad; both write the shared
	/// onAdsCompleteRewarded.
	/// </summary>
	public bool ShowHelperAds (System.Action onSuccess = null) {
		Debug.Log("AdsManager: Showing helper ads");
		
		if (isAdsorbHelperRewardedAdReady) {
			onAdsCompleteRewarded = onSuccess;
			isAdsorbHelperRewardedAdReady = false;
			AdsManager.isShowingAds = true;
			AdsorbAds.ShowHelperAd();
			return true;
		}
		return false;
	}

	public bool ShowNeutralRewardedAds (System.Action onSuccess = null) {
		Debug.Log("AdsManager: Showing neutral ads");
		
		if (isAdsorbNeutralRewardedAdReady) {
			onAdsCompleteRewarded = onSuccess;
			isAdsorbNeutralRewardedAdReady = false;
			AdsManager.isShowingAds = true;
			AdsorbAds.ShowNeutralAd();
			return true;
		}
		return false;
	}

	// adsorb events
	// ------------------------------------------------------------------
	void OnEnable() {
		// Every += here has a matching -= in OnDisable, so these handlers receive AdsorbEvents
		// only while the component is enabled.
		AdsorbEvents.adsorbOnInterstitialAdsAvailable += adsorbOnInterstitialAdsAvailable;
		AdsorbEvents.adsorbOnInterstitialAdDismissed += adsorbOnInterstitialAdDismissed;
		AdsorbEvents.adsorbOnInterstitialAdFailed += adsorbOnInterstitialAdFailed;
		
		AdsorbEvents.adsorbOnSuccessRewardedAdReady += adsorbOnSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable += adsorbOnSuccessRewardedAdUnavailable;
		AdsorbEvents.adsorbOnSuccessRewardedAdDismissed += adsorbOnSuccessRewardedAdDismissed;
		AdsorbEvents.adsorbOnSuccessRewardedAdFailed += adsorbOnSuccessRewardedAdFailed;
		AdsorbEvents.adsorbOnSuccessRewardGranted += adsorbOnSuccessRewardGranted;
		
		AdsorbEvents.adsorbOnHelperRewardedAdReady += adsorbOnHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable += adsorbOnHelperRewardedAdUnavailable;
		AdsorbEvents.adsorbOnHelperRewardedAdDismissed += adsorbOnHelperRewardedAdDismissed;
		AdsorbEvents.adsorbOnHelperRewardedAdFailed += adsorbOnHelperRewardedAdFailed;
		AdsorbEvents.adsorbOnHelperRewardGranted += adsorbOnHelperRewardGranted;

		AdsorbEvents.adsorbOnNeutralRewardedAdReady += adsorbOnNeutralRewardedAdReady;
		AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable += adsorbOnNeutralRewardedAdUnavailable;
		AdsorbEvents.adsorbOnNeutralRewardedAdDismissed += adsorbOnNeutralRewardedAdDismissed;
		AdsorbEvents.adsorbOnNeutralRewardedAdFailed += adsorbOnNeutralRewardedAdFailed;
		AdsorbEvents.adsorbOnNeutralRewardGranted += adsorbOnNeutralRewardGranted;
	}
	
	void OnDisable() {
		AdsorbEvents.adsorbOnInterstitialAdsAvailable -= adsorbOnInterstitialAdsAvailable;
		AdsorbEvents.adsorbOnInterstitialAdDismissed -= adsorbOnInterstitialAdDismissed;
		AdsorbEvents.adsorbOnInterstitialAdFailed -= adsorbOnInterstitialAdFailed;
		
		AdsorbEvents.adsorbOnSuccessRewardedAdReady -= adsorbOnSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable -= adsorbOnSuccessRewardedAdUnavailable;
		AdsorbEvents.adsorbOnSuccessRewardedAdDismissed -= adsorbOnSuccessRewardedAdDismissed;
		AdsorbEvents.adsorbOnSuccessRewardedAdFailed -= adsorbOnSuccessRewardedAdFailed;
		AdsorbEvents.adsorbOnSuccessRewardGranted -= adsorbOnSuccessRewardGranted;

		AdsorbEvents.adsorbOnHelperRewardedAdReady -= adsorbOnHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable -= adsorbOnHelperRewardedAdUnavailable;
		AdsorbEvents.adsorbOnHelperRewardedAdDismissed -= adsorbOnHelperRewardedAdDismissed;
		AdsorbEvents.adsorbOnHelperRewardedAdFailed -= adsorbOnHelperRewardedAdFailed;
		AdsorbEvents.adsorbOnHelperRewardGranted -= adsorbOnHelperRewardGranted;

		AdsorbEvents.adsorbOnNeutralRewardedAdReady -= adsorbOnNeutralRewardedAdReady;
		AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable -= adsorbOnNeutralRewardedAdUnavailable;
		AdsorbEvents.adsorbOnNeutralRewardedAdDismissed -= adsorbOnNeutralRewardedAdDismissed;
		AdsorbEvents.adsorbOnNeutralRewardedAdFailed -= adsorbOnNeutralRewardedAdFailed;
		AdsorbEvents.adsorbOnNeutralRewardGranted -= adsorbOnNeutralRewardGranted;
	}

	public void adsorbOnInterstitialAdsAvailable() {
		Debug.Log("Adsorb - adsorbOnInterstitialAdsAvailable");

		isAdsorbInterstitialAdsAvailable = true;
	}
	
	public void adsorbOnInterstitialAdDismissed() {
		Debug.Log("Adsorb - adsorbOnInterstitialAdDismissed");

		isAdsorbInterstitialAdsDismissed = true;
		AdsManager.isShowingAds = false;
	}
	
	public void adsorbOnInterstitialAdFailed() {
		Debug.Log("Adsorb - adsorbOnInterstitialAdFailed");

		isAdsorbInterstitialAdsFailed = true;
		AdsManager.isShowingAds = false;
	}
	
	/// <summary>
	/// The four AdsorbAds getters are called only to build the log line. The handler ends the
	/// in-flight load and runs onAdsLoaded once, nulling it so a later Ready event does not repeat
	/// it. loadingAdType is left alone; the sequencer passes this type on its next frame because
	/// the ad is now ready.
	/// </summary>
	public void adsorbOnSuccessRewardedAdReady (string filterName) {
		Debug.Log("Adsorb - adsorbOnSuccessRewardedAdReady for filter '" + filterName + "', network: " + AdsorbAds.GetSuccessAdNetworkName(filterName) + ", type: " + AdsorbAds.GetSuccessAdNetworkType(filterName)
			 + ", tags: " + AdsorbAds.GetSuccessAdNetworkTags(filterName) + ", has GUI: " + AdsorbAds.DoesSuccessAdProvideGUI(filterName));

		isAdsorbSuccessRewardedAdReady = true;
		isLoadingAds = false;
		if (onAdsLoaded != null) { onAdsLoaded(); onAdsLoaded = null; }
	}

	/// <summary>
	/// Frees the load slot and advances loadingAdType, so the next frame's LoadAds tries the next
	/// type; from the neutral type this reaches 3 and the pause begins. The index advances even
	/// when the load came from a dismiss handler rather than the sequencer.
	/// </summary>
	public void adsorbOnSuccessRewardedAdUnavailable (string filterName) {
		Debug.Log("Adsorb - adsorbOnSuccessRewardedAdUnavailable for filter '" + filterName + "'");

		// try next ads
		isAdsorbSuccessRewardedAdUnavailable = true;
		isLoadingAds = false;
		loadingAdType ++;
	}

	/// <summary>
	/// Requests a fresh ad with the last text; if another load is in flight that request is refused
	/// and the sequencer loads this type on a later pass. The reward callback is then dropped, so a
	/// grant event arriving after this finds it null and runs nothing.
	/// </summary>
	public void adsorbOnSuccessRewardedAdDismissed (string filterName) {
		Debug.Log("Adsorb - adsorbOnSuccessRewardedAdDismissed for filter '" + filterName + "'");
		
		isAdsorbSuccessRewardedAdDismissed = true;
		isAdsorbSuccessRewardedAdReady = false;
		AdsManager.isShowingAds = false;
		LoadSuccessAd(lastSuccessAdMessage, lastSuccessAdReward, null);
		onAdsCompleteRewarded = null;
	}
	
	/// <summary>
	/// The Ready flag was already cleared by ShowSuccessRewardedAds and is not restored, so the
	/// sequencer requests a new ad when it next reaches case 0. isLoadingAds is left as it was.
	/// </summary>
	public void adsorbOnSuccessRewardedAdFailed (string filterName) {
		Debug.Log("Adsorb - adsorbOnSuccessRewardedAdFailed for filter '" + filterName + "'");
		
		isAdsorbSuccessRewardedAdFailed = true;
		AdsManager.isShowingAds = false;
		onAdsCompleteRewarded = null;
	}
	
	/// <summary>
	/// Runs the reward callback at most once and ends the showing state. A dismissal after this
	/// finds no callback left to drop.
	/// </summary>
	public void adsorbOnSuccessRewardGranted (string filterName) {
		Debug.Log("Adsorb - adsorbOnSuccessRewardGranted for filter '" + filterName + "'");

		isAdsorbSuccessRewardGranted = true;
		AdsManager.isShowingAds = false;
		if (onAdsCompleteRewarded != null) { onAdsCompleteRewarded(); onAdsCompleteRewarded = null; }
	}

	// helper
	public void adsorbOnHelperRewardedAdReady (string filterName) {
		// The helper handlers mirror the success ones above, except that the reload after
		// dismissal also passes the instruction text.
		Debug.Log("Adsorb - adsorbOnHelperRewardedAdReady for filter '" + filterName + "', network: " + AdsorbAds.GetHelperAdNetworkName(filterName) + ", type: " + AdsorbAds.GetHelperAdNetworkType(filterName)
			 + ", tags: " + AdsorbAds.GetHelperAdNetworkTags(filterName) + ", has GUI: " + AdsorbAds.DoesHelperAdProvideGUI(filterName));

		isAdsorbHelperRewardedAdReady = true;
		isLoadingAds = false;
		if (onAdsLoaded != null) { onAdsLoaded(); onAdsLoaded = null; }
	}

	public void adsorbOnHelperRewardedAdUnavailable (string filterName) {
		Debug.Log("Adsorb - adsorbOnHelperRewardedAdUnavailable for filter '" + filterName + "'");

		// try next ads
		isAdsorbHelperRewardedAdUnavailable = true;
		isLoadingAds = false;
		loadingAdType ++;
	}

	public void adsorbOnHelperRewardedAdDismissed (string filterName) {
		Debug.Log("Adsorb - adsorbOnHelperRewardedAdDismissed for filter '" + filterName + "'");
		
		isAdsorbHelperRewardedAdDismissed = true;
		isAdsorbHelperRewardedAdReady = false;
		AdsManager.isShowingAds = false;
		LoadHelperAd(lastHelperAdMessage, lastHelperAdReward, lastHelperAdInstruction, null);
		onAdsCompleteRewarded = null;
	}
	
	public void adsorbOnHelperRewardedAdFailed (string filterName) {
		Debug.Log("Adsorb - adsorbOnHelperRewardedAdFailed for filter '" + filterName + "'");
		
		isAdsorbHelperRewardedAdFailed = true;
		AdsManager.isShowingAds = false;
		onAdsCompleteRewarded = null;
	}
	
	public void adsorbOnHelperRewardGranted (string filterName) {
		Debug.Log("Adsorb - adsorbOnHelperRewardGranted for filter '" + filterName + "'");

		isAdsorbHelperRewardGranted = true;
		AdsManager.isShowingAds = false;
		if (onAdsCompleteRewarded != null) { onAdsCompleteRewarded(); onAdsCompleteRewarded = null; }
	}

	// neutral
	public void adsorbOnNeutralRewardedAdReady (string filterName) {
		// The neutral handlers mirror the success ones; note that the Unavailable handler of any
		// type advances the same shared loadingAdType.
		Debug.Log("Adsorb - adsorbOnNeutralRewardedAdReady for filter '" + filterName + "', network: " + AdsorbAds.GetNeutralAdNetworkName(filterName) + ", type: " + AdsorbAds.GetNeutralAdNetworkType(filterName)
			 + ", tags: " + AdsorbAds.GetNeutralAdNetworkTags(filterName) + ", has GUI: " + AdsorbAds.DoesNeutralAdProvideGUI(filterName));
		
		isAdsorbNeutralRewardedAdReady = true;
		isLoadingAds = false;
		if (onAdsLoaded != null) { onAdsLoaded(); onAdsLoaded = null; }
	}
	
	public void adsorbOnNeutralRewardedAdUnavailable (string filterName) {
		Debug.Log("Adsorb - adsorbOnNeutralRewardedAdUnavailable for filter '" + filterName + "'");
		
		// try next ads
		isAdsorbNeutralRewardedAdUnavailable = true;
		isLoadingAds = false;
		loadingAdType ++;
	}
	
	public void adsorbOnNeutralRewardedAdDismissed (string filterName) {
		Debug.Log("Adsorb - adsorbOnNeutralRewardedAdDismissed for filter '" + filterName + "'");
		
		isAdsorbNeutralRewardedAdDismissed = true;
		isAdsorbNeutralRewardedAdReady = false;
		AdsManager.isShowingAds = false;
		LoadNeutralAd(lastNeutralAdMessage, lastNeutralAdReward, null);
		onAdsCompleteRewarded = null;
	}
	
	public void adsorbOnNeutralRewardedAdFailed (string filterName) {
		Debug.Log("Adsorb - adsorbOnNeutralRewardedAdFailed for filter '" + filterName + "'");
		
		isAdsorbNeutralRewardedAdFailed = true;
		AdsManager.isShowingAds = false;
		onAdsCompleteRewarded = null;
	}
	
	public void adsorbOnNeutralRewardGranted (string filterName) {
		Debug.Log("Adsorb - adsorbOnNeutralRewardGranted for filter '" + filterName + "'");
		
		isAdsorbNeutralRewardGranted = true;
		AdsManager.isShowingAds = false;
		if (onAdsCompleteRewarded != null) { onAdsCompleteRewarded(); onAdsCompleteRewarded = null; }
	}
}
