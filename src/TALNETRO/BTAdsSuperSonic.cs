/*
 * The SuperSonic (ironSource) ad provider under AdMediator: interstitials, rewarded videos and the
 * offer wall, with a banner it can also show. Offer wall credits add up until AdMediator has paid
 * them out (CheckReward, then ResetOfferRewards); the wall asks AdMediator to check them when it
 * closes.
 */
namespace TALNETRO
{
    public class BTAdsSuperSonic : AdImplementation
    {
        public string appKey = string.Empty;

        private long _offerRewards;

        public override void Initialize()
        {
            // Removing each handler before adding it keeps one subscription per event even if
            // Initialize runs more than once, so credits and closes are not handled twice.
            IronSource.onRewardedVideoAdOpenedEvent -= VideoAdOpened;
            IronSource.onRewardedVideoAdStartedEvent -= VideoAdStarted;
            IronSource.onRewardedVideoAdEndedEvent -= VideoAdEnded;
            IronSource.onRewardedVideoAdRewardedEvent -= RewardVideoAdComplete;
            IronSource.onRewardedVideoAdClosedEvent -= VideoAdClosed;
            IronSource.onInterstitialAdOpenedEvent -= InterstitialStarted;
            IronSource.onInterstitialAdClosedEvent -= InterstitialClosed;
            IronSource.onBannerAdLoadedEvent -= BannerStarted;
            IronSource.onBannerAdHiddenEvent -= BannerDismissed;
            IronSource.onOfferwallAdCreditedEvent -= OnOfferwallCredited;
            IronSource.onOfferwallClosedEvent -= OnOfferwallClosed;

            IronSource.onRewardedVideoAdOpenedEvent += VideoAdOpened;
            IronSource.onRewardedVideoAdStartedEvent += VideoAdStarted;
            IronSource.onRewardedVideoAdEndedEvent += VideoAdEnded;
            IronSource.onRewardedVideoAdRewardedEvent += RewardVideoAdComplete;
            IronSource.onRewardedVideoAdClosedEvent += VideoAdClosed;
            IronSource.onInterstitialAdOpenedEvent += InterstitialStarted;
            IronSource.onInterstitialAdClosedEvent += InterstitialClosed;
            IronSource.onBannerAdLoadedEvent += BannerStarted;
            IronSource.onBannerAdHiddenEvent += BannerDismissed;
            IronSource.onOfferwallAdCreditedEvent += OnOfferwallCredited;
            IronSource.onOfferwallClosedEvent += OnOfferwallClosed;

            // appKey defaults to empty and must be set before Initialize runs.
            IronSource.Agent.init(appKey);
        }

        public override void RemoveBanner(bool cleanUp = false)
        {
            // Hides the banner only when the base class reports one showing.
            if (IsBannerShowing)
            {
                IronSource.Agent.hideBanner();
            }
        }

        public override bool ShowBanner()
        {
            IronSource.Agent.displayBanner();
            // Returns IsBannerShowing as read right after the display request, not a confirmation
            // from the SDK.
            return IsBannerShowing;
        }

        public override bool ShowInterstitial()
        {
            // Stores the SDK's readiness in interstitialReady and shows the ad only when one is
            // loaded; false means nothing was shown.
            interstitialReady = IronSource.Agent.isInterstitialReady();
            if (interstitialReady)
            {
                IronSource.Agent.showInterstitial();
            }
            return interstitialReady;
        }

        public override bool ShowVideo(int reward = 0)
        {
            // Shows a video only when the SDK has one available; the reward arrives later through
            // the rewarded event, not through this return value.
            videoReady = IronSource.Agent.isRewardedVideoAvailable();
            if (videoReady)
            {
                IronSource.Agent.showRewardedVideo();
            }
            return videoReady;
        }

        public override bool ShowOffersWall()
        {
            // Returns false without showing anything when the SDK has no offer wall ready.
            if (!IronSource.Agent.isOfferwallAvailable())
            {
                return false;
            }
            IronSource.Agent.showOfferwall();
            return true;
        }

        public override long CheckReward()
        {
            // Returns the running total of offer wall credits without clearing it; AdMediator must
            // call ResetOfferRewards after paying out, or the same credits are reported again.
            return _offerRewards;
        }

        public void ResetOfferRewards()
        {
            _offerRewards = 0;
        }

        private void OnOfferwallCredited(int credits)
        {
            // Credits add up across events: grants of 50 and 30 give 80 until the total is reset.
            _offerRewards += credits;
        }

        private void OnOfferwallClosed()
        {
            // When the wall closes, AdMediator checks this provider's reward, which reads
            // CheckReward.
            AdMediator.Instance.CheckReward(Provider);
        }
    }
}
