/*
 * Wraps the Heyzap video, interstitial and banner calls and the UniRate prompt behind one lazily
 * created instance. A video is fetched when the instance is made and again after each showing, and
 * the outcome is reported through the success or failure event. Interstitials are limited by a
 * round counter kept in Stats, and a flag keeps banners from being shown or destroyed twice.
 */
using System;
using Heyzap;

public class AdsManager
{
	private const int INTERSTITIAL_ROUNDS = 3;

	private static AdsManager _instance;
	public static AdsManager instance {
		get {
			if (_instance == null) {
				_instance = new AdsManager();
			}
			return _instance;
		}
	}

	public event Action IncentivizedAdSucces;
	public event Action IncentivizedAdFailed;

	public bool uniRatePromptAllowed;

	private bool _bannersActive;
	public bool bannersActive { get { return _bannersActive; } }

	private AdsManager() {
		UniRate.instance.marketType = UniRateMarketType.GooglePlay;
		HeyzapAds.FetchVideo();
	}

	public bool IncentivizedAdAvailable() {
		return HeyzapAds.IsVideoAvailable();
	}

	public void ShowIncentivizedAd() {
		HeyzapAds.ShowVideo(HandleVideoFinished);
	}

	private void HandleVideoFinished(bool completed) {
		// Fetches the next video before reporting, so one is being loaded whatever the outcome.
		HeyzapAds.FetchVideo();
		if (completed) {
			if (IncentivizedAdSucces != null) {
				IncentivizedAdSucces();
			}
		} else if (IncentivizedAdFailed != null) {
			IncentivizedAdFailed();
		}
	}

	public bool ShowInterstitial() {
		// Shows an interstitial only once the Stats counter has reached zero, then sets it back to
		// INTERSTITIAL_ROUNDS; this method does not count the counter down.
		if (Stats.instance.nextInterstitialAdCount > 0) {
			return false;
		}
		HeyzapAds.ShowInterstitial();
		Stats.instance.nextInterstitialAdCount = INTERSTITIAL_ROUNDS;
		return true;
	}

	public void CreateBanner() {
		if (!_bannersActive) {
			HeyzapAds.ShowBanner();
			_bannersActive = true;
		}
	}

	public void DestroyBanner() {
		if (_bannersActive) {
			HeyzapAds.DestroyBanner();
			_bannersActive = false;
		}
	}

	public void LogUniRateEvent() {
		UniRate.instance.LogEvent(uniRatePromptAllowed);
	}

	public bool UserDeclinedToRate() {
		return UniRate.instance.userDeclined;
	}
}
