// Stand-in for the FGL Adsorb ad SDK: no ad is ever available, so every load ends in the "unavailable" event and every
// show in the "failed" event, as the SDK reports them. Nothing is shown.
using System;

public static class AdsorbEvents
{
	public static event Action adsorbOnInterstitialAdsAvailable, adsorbOnInterstitialAdDismissed, adsorbOnInterstitialAdFailed;
	public static event Action<string> adsorbOnSuccessRewardedAdReady, adsorbOnSuccessRewardedAdUnavailable, adsorbOnSuccessRewardedAdDismissed, adsorbOnSuccessRewardedAdFailed, adsorbOnSuccessRewardGranted;
	public static event Action<string> adsorbOnHelperRewardedAdReady, adsorbOnHelperRewardedAdUnavailable, adsorbOnHelperRewardedAdDismissed, adsorbOnHelperRewardedAdFailed, adsorbOnHelperRewardGranted;
	public static event Action<string> adsorbOnNeutralRewardedAdReady, adsorbOnNeutralRewardedAdUnavailable, adsorbOnNeutralRewardedAdDismissed, adsorbOnNeutralRewardedAdFailed, adsorbOnNeutralRewardGranted;

	internal static void InterstitialFailed() { if (adsorbOnInterstitialAdFailed != null) adsorbOnInterstitialAdFailed(); }
	internal static void Unavailable(string kind, string filter)
	{
		var e = kind == "Success" ? adsorbOnSuccessRewardedAdUnavailable : kind == "Helper" ? adsorbOnHelperRewardedAdUnavailable : adsorbOnNeutralRewardedAdUnavailable;
		if (e != null) e(filter);
	}
	internal static void Failed(string kind, string filter)
	{
		var e = kind == "Success" ? adsorbOnSuccessRewardedAdFailed : kind == "Helper" ? adsorbOnHelperRewardedAdFailed : adsorbOnNeutralRewardedAdFailed;
		if (e != null) e(filter);
	}
}

public static class AdsorbAds
{
	public static void LoadSuccessAd(string message, string reward, bool showGui) { AdsorbEvents.Unavailable("Success", message); }
	public static void LoadHelperAd(string message, string title, string reward, string instruction, bool showGui) { AdsorbEvents.Unavailable("Helper", message); }
	public static void LoadNeutralAd(string message, string reward, bool showGui) { AdsorbEvents.Unavailable("Neutral", message); }
	public static void ShowInterstitialAd() { AdsorbEvents.InterstitialFailed(); }
	public static void ShowSuccessAd() { AdsorbEvents.Failed("Success", ""); }
	public static void ShowHelperAd() { AdsorbEvents.Failed("Helper", ""); }
	public static void ShowNeutralAd() { AdsorbEvents.Failed("Neutral", ""); }
	public static string GetSuccessAdNetworkName(string filter) { return ""; }
	public static string GetSuccessAdNetworkType(string filter) { return ""; }
	public static string GetSuccessAdNetworkTags(string filter) { return ""; }
	public static bool DoesSuccessAdProvideGUI(string filter) { return false; }
	public static string GetHelperAdNetworkName(string filter) { return ""; }
	public static string GetHelperAdNetworkType(string filter) { return ""; }
	public static string GetHelperAdNetworkTags(string filter) { return ""; }
	public static bool DoesHelperAdProvideGUI(string filter) { return false; }
	public static string GetNeutralAdNetworkName(string filter) { return ""; }
	public static string GetNeutralAdNetworkType(string filter) { return ""; }
	public static string GetNeutralAdNetworkTags(string filter) { return ""; }
	public static bool DoesNeutralAdProvideGUI(string filter) { return false; }
}
