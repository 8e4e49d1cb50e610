// Stand-in for the ironSource (SuperSonic) ads SDK: a plain, local ad service that shows nothing. A rewarded video
// plays to its end at once; an interstitial opens and closes at once; a banner shows and hides; an offer wall
// opens and closes at once and credits only the credits that are pending (PendingOfferwallCredits).
using System;

public class IronSource
{
	public static readonly IronSource Agent = new IronSource();

	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action onRewardedVideoAdEndedEvent;
	public static event Action onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action onInterstitialAdOpenedEvent;
	public static event Action onInterstitialAdClosedEvent;
	public static event Action onBannerAdLoadedEvent;
	public static event Action onBannerAdHiddenEvent;
	public static event Action<int> onOfferwallAdCreditedEvent;
	public static event Action onOfferwallClosedEvent;

	/// <summary>
	/// Offer wall credits earned but not yet handed out; the next offer wall credits them.
	/// </summary>
	public int PendingOfferwallCredits;

	private bool _initialized;

	public void init(string appKey)
	{
		_initialized = true;
	}

	public bool isRewardedVideoAvailable() => _initialized;

	public void showRewardedVideo()
	{
		onRewardedVideoAdOpenedEvent?.Invoke();
		onRewardedVideoAdStartedEvent?.Invoke();
		onRewardedVideoAdEndedEvent?.Invoke();
		onRewardedVideoAdRewardedEvent?.Invoke();
		onRewardedVideoAdClosedEvent?.Invoke();
	}

	public bool isInterstitialReady() => _initialized;

	public void showInterstitial()
	{
		onInterstitialAdOpenedEvent?.Invoke();
		onInterstitialAdClosedEvent?.Invoke();
	}

	public void displayBanner()
	{
		if (_initialized)
		{
			onBannerAdLoadedEvent?.Invoke();
		}
	}

	public void hideBanner()
	{
		onBannerAdHiddenEvent?.Invoke();
	}

	public bool isOfferwallAvailable() => _initialized;

	public void showOfferwall()
	{
		if (PendingOfferwallCredits > 0)
		{
			int credits = PendingOfferwallCredits;
			PendingOfferwallCredits = 0;
			onOfferwallAdCreditedEvent?.Invoke(credits);
		}
		onOfferwallClosedEvent?.Invoke();
	}
}
