/*
 * Routes banner, interstitial and rewarded-video requests to provider components and turns their
 * callbacks into static events for the rest of the game. Awake indexes the child AdImplementation
 * components by provider, and Initialize fills one priority list per ad type and initialises each
 * component. Each Show call tries the provider at the current index; a false return or missing
 * component moves on through a ReTry method. Running off the end resets the index and reports
 * failure. ShowAds decides from PlayerPrefs counters which full-screen ad to request.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;
using System;

namespace TALNETRO
{
    public class AdMediator : MonoBehaviour
    {
        public delegate void OnVideoFinished();
        /// <summary>
        /// Raised from RewardVideoAdDidComplete only when a positive reward was set for the video.
        /// </summary>
        public static event OnVideoFinished onVideoFinished;

        public delegate void OnVideoFinishedNoReward();
        /// <summary>
        /// Raised when a video completes without a reward, when every video provider fails, and
        /// from ShowAds when no full-screen ad is requested.
        /// </summary>
        public static event OnVideoFinishedNoReward onVideoFinishedNoReward;

        public delegate void OnInterstitialFinished();
        public static event OnInterstitialFinished onInterstitialFinished;

        /// <summary>
        /// Raised from VideoAdClosed for videos started through ShowSpecialGameCurrencyVideo.
        /// </summary>
        public static event OnVideoFinished onSpecialGameCurrencyVideoFinished;

        /// <summary>
        /// This in-game pair replaces onInterstitialFinished when ShowInGameInterstitial started
        /// the ad. Regular interstitials have no failure event.
        /// </summary>
        public static event OnInterstitialFinished onInGameInterstitialFinished;
        public delegate void OnInterstitialFailed();
        public static event OnInterstitialFailed onInGameInterstitialFailed;

        private static AdMediator _instance;
        /// <summary>
        /// Returns the scene's AdMediator or creates a bare one. A created one has no child
        /// providers, so every slot in _implementations stays null and every show request runs
        /// through its retries to failure.
        /// </summary>
        public static AdMediator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(AdMediator)) as AdMediator;
                    if (_instance == null)
                    {
                        GameObject container = new GameObject("AdMediator");
                        _instance = container.AddComponent<AdMediator>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Indexed by the integer value of AdProviders; slots for providers with no component stay
        /// null.
        /// </summary>
        private AdImplementation[] _implementations;
        private List<AdData> _bannerPriorities;
        private List<AdData> _interstitialPriorities;
        private List<AdData> _videoPriorities;
        /// <summary>
        /// Current position in each priority list. A retry advances it, and a completed or closed
        /// ad resets it to 0.
        /// </summary>
        private int _bannerIndex;
        private int _interstitialIndex;
        private int _videoIndex;
        /// <summary>
        /// Reward of the video in progress. RewardVideoAdDidComplete takes the rewarded path only
        /// when this is positive, then zeroes it.
        /// </summary>
        private int _videoReward;
        /// <summary>
        /// Tags the ad in progress so the shared completion callbacks raise the special event. It
        /// is cleared when that event fires or when the retries run out.
        /// </summary>
        private bool _specialInGameVideo;
        private bool _isAdsLoaded;
        public bool IsAdsLoaded { get { return _isAdsLoaded; } }

        public bool HasReward { get { return _videoReward > 0; } }

        private bool _inGameInterstitial;

        void Awake()
        {
            AdImplementation[] availableAdSystems = GetComponentsInChildren<AdImplementation>();
            // Array length is the number of enum names, so a cast Provider lands in a valid slot
            // only while enum values run from 0 without gaps. Two components with the same
            // Provider leave only the later one in the slot.
            _implementations = new AdImplementation[Enum.GetNames(typeof(AdProviders)).Length];
            for (int i = 0; i < availableAdSystems.Length; i++)
            {
                int number = (int)availableAdSystems[i].Provider;
                _implementations[number] = availableAdSystems[i];
            }
            _bannerPriorities = new List<AdData>();
            _interstitialPriorities = new List<AdData>();
            _videoPriorities = new List<AdData>();

            // Lists are filled and providers initialised as soon as the mediator awakes;
            // DontDestroyOnLoad keeps it across scene loads.
            Initialize();
            DontDestroyOnLoad(gameObject);
        }

        void Destroy()
        {
            ClearAll();
        }

        /// <summary>
        /// Lists are null-checked so this works even before they have been created.
        /// </summary>
        void ClearAll()
        {
            if (_bannerPriorities != null)
            {
                _bannerPriorities.Clear();
            }

            if (_interstitialPriorities != null)
            {
                _interstitialPriorities.Clear();
            }

            if (_videoPriorities != null)
            {
                _videoPriorities.Clear();
            }

            _isAdsLoaded = false;
        }

        /// <summary>
        /// Null means no component is registered for that provider. Callers treat it like a failed
        /// show and move to the next priority.
        /// </summary>
        AdImplementation GetAdById(AdProviders provider)
        {
            if (_implementations[(int)provider] != null)
            {
                return _implementations[(int)provider];
            }
            return null;
        }

        /// <summary>
        /// Resets all indices to 0 and rebuilds the lists with one entry each: one banner provider,
        /// and one provider shared by interstitials and videos. With a single entry, one failed
        /// attempt exhausts the list and reports failure at once. Each registered component is then
        /// initialised and the mediator is marked loaded.
        /// </summary>
        public void Initialize()
        {
            ClearAll();

            _bannerPriorities = new List<AdData>();
            _interstitialPriorities = new List<AdData>();
            _videoPriorities = new List<AdData>();

            _bannerIndex = _interstitialIndex = _videoIndex = 0;

            AdData data;
            data = new AdData();
            data.Providers = AdProviders.AdMob;
            _bannerPriorities.Add(data);

            data = new AdData(); ;
            data.Providers = AdProviders.SuperSonicAds;
            _interstitialPriorities.Add(data);

            data = new AdData(); ;
            data.Providers = AdProviders.SuperSonicAds;
            _videoPriorities.Add(data);

            for (int i = 0; i < _implementations.Length; i++)
            {
                if (_implementations[i] != null)
                {
                    _implementations[i].Initialize();
                }
            }

            _isAdsLoaded = true;
        }



        /// <summary>
        /// Gate order: forced ads must be allowed, a banner list must exist, then the panel rules
        /// apply. Single-game builds show banners only on the game-over panel or on free-stuff
        /// opened from game over. Other builds block non-game-over panels only inside a slot, still
        /// require game over before free-stuff, and never show while a slot is loading.
        /// </summary>
        public void ShowBanner()
        {
            if (!MiniGameProperties.Instance.CanShowForcedAds())
                return;

            if (_bannerPriorities == null || _bannerPriorities.Count == 0)
            {
                return;
            }

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                if (PanelManager.Instance.type != PANEL.GAMEOVER && PanelManager.Instance.type != PANEL.FREE_STUFF)
                    return;

                if (PanelManager.Instance.type == PANEL.FREE_STUFF && PanelManager.Instance.lastType != PANEL.GAMEOVER)
                    return;
            }
            else
            {
                if (PanelManager.Instance.type != PANEL.GAMEOVER && PanelManager.Instance.type != PANEL.FREE_STUFF && SceneManager.Instance.IsSlot)
                    return;

                if (PanelManager.Instance.type == PANEL.FREE_STUFF && PanelManager.Instance.lastType != PANEL.GAMEOVER)
                    return;

                if (SceneManager.Instance.IsSlot && ForegroundManager.Instance.isLoading)
                    return;
            }

            AdImplementation adImplementation = GetAdById(_bannerPriorities[_bannerIndex].Providers);

            // A missing component and a false return from ShowBanner are handled alike, by moving
            // to the next priority.
            if ((adImplementation != null && !adImplementation.ShowBanner()) || adImplementation == null)
            {
                ReTryBanner();
            }
        }

        /// <summary>
        /// Advances and re-enters ShowBanner, which re-runs every gate. Past the last entry the
        /// index wraps to 0 and the banner stays hidden, with no event raised. Example with two
        /// entries: index 0 fails, index becomes 1 and is tried; if that fails too, 2 ≥ 2 wraps it
        /// to 0.
        /// </summary>
        void ReTryBanner()
        {
            _bannerIndex++;
            if (_bannerIndex >= _bannerPriorities.Count)
            {
                _bannerIndex = 0;
                //banner show failed
                return;
            }
            ShowBanner();
        }

        void RemoveBanner(bool cleanUp = false)
        {
            for (int i = 0; i < _implementations.Length; i++)
            {
                if (_implementations[i] != null)
                {
                    _implementations[i].RemoveBanner(cleanUp);
                }
            }
        }

        /// <summary>
        /// Asks every registered provider to remove its banner, not only the one that showed it.
        /// </summary>
        public void DestroyBanner(bool cleanUp = false)
        {
            RemoveBanner(cleanUp);
        }


        public void ShowInterstitial()
        {
            if (_interstitialPriorities == null || _interstitialPriorities.Count == 0) return;

            AdImplementation adImplementation = GetAdById(_interstitialPriorities[_interstitialIndex].Providers);

            if ((adImplementation != null && !adImplementation.ShowInterstitial()) || adImplementation == null)
            {
                ReTryInterstitial();
            }
        }

        /// <summary>
        /// Example with one entry: index 0 fails and becomes 1, which is not below Count 1, so it
        /// wraps to 0 and InterstitialAdDidFailed runs. With more entries, each switch is sent to
        /// Unity Analytics before the next provider is tried.
        /// </summary>
        void ReTryInterstitial()
        {
            _interstitialIndex++;
            if (_interstitialIndex >= _interstitialPriorities.Count)
            {
                _interstitialIndex = 0;
                InterstitialAdDidFailed();
                //inter show failed
            }
            else
            {
                string switchTo;
                AdData data = _interstitialPriorities[_interstitialIndex];
                switchTo = data.Providers.ToString();

                Analytics.CustomEvent("Interstitial Priority Switch", new Dictionary<string, object>
                    {
                        { "To", switchTo }
                    });

                PlatformDebugConsole.Print("AdMediator SwitchInterstitialPriority() switched to " + switchTo);
                ShowInterstitial();
            }
        }

        /// <summary>
        /// Same as ShowInterstitial, except the flag is set first so the completion and failure
        /// callbacks raise the in-game events. Retries reuse ShowInterstitial and keep the flag.
        /// </summary>
        public void ShowInGameInterstitial()
        {
            if (_interstitialPriorities == null || _interstitialPriorities.Count == 0) return;

            _inGameInterstitial = true;

            AdImplementation adImplementation = GetAdById(_interstitialPriorities[_interstitialIndex].Providers);

            if ((adImplementation != null && !adImplementation.ShowInterstitial()) || adImplementation == null)
            {
                ReTryInterstitial();
            }
        }

        public void ShowVideo(int reward = 0)
        {
            if (_videoPriorities == null || _videoPriorities.Count == 0)
            {
                Debug.Log("No video supported");
                return;
            }

            // Stored before the attempt because the reward must survive retries and is read later
            // by RewardVideoAdDidComplete.
            _videoReward = reward;

            AdImplementation adImplementation = GetAdById(_videoPriorities[_videoIndex].Providers);

            if ((adImplementation != null && !adImplementation.ShowVideo(_videoReward)) || adImplementation == null)
            {
                ReTryVideo(_videoReward);
            }
        }

        /// <summary>
        /// Mirrors ReTryInterstitial. Exhausting the list raises onVideoFinishedNoReward through
        /// VideoAdDidFailed.
        /// </summary>
        void ReTryVideo(int reward = 0)
        {
            _videoIndex++;
            if (_videoIndex >= _videoPriorities.Count)
            {
                _videoIndex = 0;
                VideoAdDidFailed();
                //video play failed
            }
            else
            {
                string switchTo;
                AdData data = _videoPriorities[_videoIndex];
                switchTo = data.Providers.ToString();
                Analytics.CustomEvent("Video Priority Switch", new Dictionary<string, object>
                    {
                        { "To", switchTo }
                    });

                PlatformDebugConsole.Print("AdMediator SwitchVideoPriority() switched to " + switchTo);
                ShowVideo(reward);
            }
        }

        public void ShowSpecialGameCurrencyVideo(int reward = 0)
        {
            if (_videoPriorities == null || _videoPriorities.Count == 0)
            {
                Debug.Log("No video supported");
                return;
            }

            _videoReward = reward;
            _specialInGameVideo = true;

            AdImplementation adImplementation = GetAdById(_videoPriorities[_videoIndex].Providers);

            if ((adImplementation != null && !adImplementation.ShowVideo(_videoReward)) || adImplementation == null)
            {
                ReTrySpecialGameCurrencyVideo(_videoReward);
            }
        }

        /// <summary>
        /// Unlike ReTryVideo, switches are not sent to analytics. The special flag is cleared when
        /// the list runs out, so a later ordinary video is not treated as special.
        /// </summary>
        void ReTrySpecialGameCurrencyVideo(int reward = 0)
        {
            _videoIndex++;
            if (_videoIndex >= _videoPriorities.Count)
            {
                _videoIndex = 0;
                _specialInGameVideo = false;
                VideoAdDidFailed();
                //video play failed
            }
            else
            {
                ShowSpecialGameCurrencyVideo(reward);
            }
        }

        /// <summary>
        /// Goes straight to the named provider with no priority list. Returns false if it has no
        /// component or the provider refuses.
        /// </summary>
        public bool ShowOffers(AdProviders adProvider)
        {
            AdImplementation currentAds = GetAdById(adProvider);

            if (currentAds != null)
            {
                return currentAds.ShowOffersWall();
            }

            return false;
        }

        /// <summary>
        /// Runs only while no popup is open. A positive reward from a provider with a known
        /// offer-wall event name opens the earned popup, whose callback credits the reward as an
        /// int and sends an analytics event. For one provider the callback then calls CheckReward
        /// again for that provider; for another it casts the component to its concrete class and
        /// resets its offer rewards.
        /// </summary>
        public void CheckReward(AdProviders adProvider)
        {
            if (!ForegroundManager.Instance.isPopupShow)
            {
                AdImplementation currentAds = GetAdById(adProvider);

                if (currentAds != null)
                {
                    long reward = currentAds.CheckReward();

                    string eventName = GetOfferWallEventName(adProvider);

                    if (reward > 0 && eventName != string.Empty)
                    {
                        if (!ForegroundManager.Instance.isPopupShow)
                        {
                            ForegroundManager.Instance.OpenPopupSpecial(POPUP.TICKET_EARNED, Constants.GetSpecialInfo("watched_video"), new long[] { reward }, new string[] { Conversion.AddCommas(reward) }, (string type) => {
                                ScoreManager.Instance.AddCredit("AdMediation", eventName, (int)reward);

                                if (adProvider == AdProviders.NativeX)
                                {
                                    Analytics.CustomEvent("Offer Wall Tickets", new Dictionary<string, object>
                                        {
                                            {"Type", "NativeX"},
                                            {"Amount", (int)reward},
                                        });

                                    Instance.CheckReward(AdProviders.NativeX);
                                }
                                else if (adProvider == AdProviders.SuperSonicAds)
                                {
                                    Analytics.CustomEvent("Offer Wall Tickets", new Dictionary<string, object>
                                        {
                                            {"Type", "SuperSonic"},
                                            {"Amount", (int)reward},
                                        });

                                    ((BTAdsSuperSonic)currentAds).ResetOfferRewards();
                                }
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any provider outside these three cases gets an empty name, which stops CheckReward from
        /// opening the reward popup.
        /// </summary>
        string GetOfferWallEventName(AdProviders adProvider)
        {
            switch (adProvider)
            {
                case AdProviders.NativeX:
                    return "AdMediation-NativeXOfferWall";
                case AdProviders.TapJoy:
                    return "AdMediation-TapJoyOfferWall";
                case AdProviders.SuperSonicAds:
                    return "AdMediation-SuperSonicOfferWall";
            }

            return string.Empty;
        }

        /// <summary>
        /// Resets the video index so the next video starts from the top priority. The special event
        /// fires here on close, whereas onVideoFinished fires from RewardVideoAdDidComplete.
        /// </summary>
        public void VideoAdClosed()
        {
            if (_specialInGameVideo)
            {
                _specialInGameVideo = false;

                if(onSpecialGameCurrencyVideoFinished != null)
                {
                    onSpecialGameCurrencyVideoFinished();
                }
            }

            _videoIndex = 0;
        }

        /// <summary>
        /// With a reward set, this increments the daily watched count, capped at
        /// Constants.VIDEO_TO_WATCH so a count already at the cap stays there. It stores a reset
        /// time if none exists, zeroes the reward and raises onVideoFinished. Without a reward it
        /// raises onVideoFinishedNoReward.
        /// </summary>
        public void RewardVideoAdDidComplete()
        {
            if (_videoReward > 0)
            {
                var videosWatchedToday = Mathf.Min(PlayerPrefs.GetInt("BigTimeVideosWatchedToday") + 1, Constants.VIDEO_TO_WATCH);
                PlayerPrefs.SetInt("BigTimeVideosWatchedToday", videosWatchedToday);

                if (PlayerPrefs.GetString("BigTimeDailyVideoResetTime") == string.Empty)
                {
                    // Today's UTC date at 00:00 plus one day, so the next UTC midnight. It is
                    // stored through DateTime.ToString, so the text format follows the current
                    // culture.
                    DateTime nextResetDate = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day);
                    nextResetDate = nextResetDate.AddDays(1.0);
                    PlayerPrefs.SetString("BigTimeDailyVideoResetTime", nextResetDate.ToString());
                }

                _videoReward = 0;

                if (onVideoFinished != null)
                {
                    onVideoFinished();
                }
            }
            else
            {
                if (onVideoFinishedNoReward != null)
                {
                    onVideoFinishedNoReward();
                }
            }

            _videoIndex = 0;
        }

        /// <summary>
        /// Exactly one of the two finished events fires, chosen by the in-game flag, and the index
        /// returns to the top priority.
        /// </summary>
        public void InterstitialAdComplete()
        {
            if(_inGameInterstitial)
            {
                _inGameInterstitial = false;

                if(onInGameInterstitialFinished != null)
                {
                    onInGameInterstitialFinished();
                }
            }
            else
            {
                if (onInterstitialFinished != null)
                {
                    onInterstitialFinished();
                }
            }

            _interstitialIndex = 0;
        }

        public void InterstitialAdDidFailed()
        {
            if(_inGameInterstitial)
            {
                _inGameInterstitial = false;

                if(onInGameInterstitialFailed != null)
                {
                    onInGameInterstitialFailed();
                }
            }
        }

        public void VideoAdDidFailed()
        {
            if (onVideoFinishedNoReward != null)
            {
                onVideoFinishedNoReward();
            }
        }

        /// <summary>
        /// Checks the level's banner rule, blocks while a slot is loading outside single-game
        /// builds, and asks one fixed provider directly with no retry. Unlike ShowBanner, it skips
        /// the forced-ads and panel gates and returns whether the banner was shown.
        /// </summary>
        public bool ShowInGameBanner()
        {
            long level = Encryption.DecryptLong(Constants.RANDOM_KEY, Constants.RANDOM_KEY2, PlayerProfile.Level.Number);

            bool showBanner     = Constants.AD_LISTS.ShowBanner(level);

            if (showBanner)
            {
                if (_bannerPriorities == null || _bannerPriorities.Count == 0)
                {
                    Debug.Log("No banner supported");
                    return false;
                }

                if (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.IsSlot && ForegroundManager.Instance.isLoading)
                    return false;

                AdImplementation adImplementation = GetAdById(AdProviders.AdMob);

                if (adImplementation != null && adImplementation.ShowBanner())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decrypts the player level and may show a banner, then advances two PlayerPrefs counters
        /// and requests at most one full-screen ad. Video wins over interstitial and resets both
        /// counters, while an interstitial resets only its own. If no full-screen ad is requested,
        /// onVideoFinishedNoReward is raised so listeners still get an outcome.
        /// </summary>
        public void ShowAds(bool bannerEnabled = true, bool interstitialAdsEnabled = true)
        {
            if (!MiniGameProperties.Instance.CanShowForcedAds())
                return;

            long level = Encryption.DecryptLong(Constants.RANDOM_KEY, Constants.RANDOM_KEY2, PlayerProfile.Level.Number);

            if (bannerEnabled && Constants.AD_LISTS.ShowBanner(level))
            {
                Instance.ShowBanner();
            }

            bool fullScreenAdShown = false;

            if (interstitialAdsEnabled)
            {
                // Videos need a count of 4 when the level's video count is non-zero and are
                // disabled otherwise. Interstitials always need 2, so
                // enableInterstitialAdThreshold is always true.
                int videoAdThreshold                = Constants.AD_LISTS.CountVideo(level) == 0 ? 0 : 4;
                int interstitialVideoAdThreshold    = 2;

                bool enableVideoAdThreshold         = videoAdThreshold > 0;
                bool enableInterstitialAdThreshold  = interstitialVideoAdThreshold > 0;

                // For GameId.KineticConsole outside single-game builds, both counters gain 2 per
                // call. That requests a video every second call and an interstitial on the calls
                // between. With an ad interval, nothing changes until playing time exceeds it;
                // then the interstitial counter is set to 2 and the video counter gains 2.
                if (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.gameInfo.Id == GameId.KineticConsole)
                {
                    if (interstitialVideoAdThreshold > 0)
                    {
                        PlayerPrefs.SetInt("BigTimePlayerLostGameInterstitialAdCount",
                            PlayerPrefs.GetInt("BigTimePlayerLostGameInterstitialAdCount") + interstitialVideoAdThreshold);
                    }

                    if (videoAdThreshold > 0)
                    {
                        PlayerPrefs.SetInt("BigTimePlayerShowVideoAdCount",
                            PlayerPrefs.GetInt("BigTimePlayerShowVideoAdCount") + (videoAdThreshold / 2));
                    }
                }
                else
                {
                    if (MiniGameProperties.Instance.GetAdInterval() > 0)
                    {
                        if (MiniGameProperties.Instance.PlayingTimeSinceLastAd > MiniGameProperties.Instance.GetAdInterval())
                        {
                            PlayerPrefs.SetInt("BigTimePlayerLostGameInterstitialAdCount", 2);
                            PlayerPrefs.SetInt("BigTimePlayerShowVideoAdCount",
                                PlayerPrefs.GetInt("BigTimePlayerShowVideoAdCount") + 2);
                        }
                    }
                    else
                    {
                        // Otherwise each counter gains 1. Call 1 gives 1/1. Call 2 gives 2/2 and
                        // an interstitial, with the interstitial counter back to 0. Call 3 gives
                        // 1/3, and call 4 gives 2/4 and a video, with both counters reset.
                        if (interstitialVideoAdThreshold > 0)
                        {
                            PlayerPrefs.SetInt("BigTimePlayerLostGameInterstitialAdCount",
                                PlayerPrefs.GetInt("BigTimePlayerLostGameInterstitialAdCount") + 1);
                        }

                        if (videoAdThreshold > 0)
                        {
                            PlayerPrefs.SetInt("BigTimePlayerShowVideoAdCount",
                                PlayerPrefs.GetInt("BigTimePlayerShowVideoAdCount") + 1);
                        }
                    }

                }

                bool shouldShowInterstitial = false;
                bool shouldShowVideo        = false;

                if (enableInterstitialAdThreshold)
                {
                    if (PlayerPrefs.GetInt("BigTimePlayerLostGameInterstitialAdCount", 0) >= interstitialVideoAdThreshold)
                    {
                        shouldShowInterstitial = true;
                    }
                }

                if (enableVideoAdThreshold)
                {
                    if (PlayerPrefs.GetInt("BigTimePlayerShowVideoAdCount", 0) >= videoAdThreshold)
                    {
                        shouldShowVideo = true;
                    }
                }

                // If single game platform
                if (ExclusiveConstants.SINGLE_GAME_PLATFORM && MiniGameProperties.Instance.ShowOnlyInterstitials())
                {
                    if (enableInterstitialAdThreshold)
                    {
                        if (PlayerPrefs.GetInt("BigTimePlayerLostGameInterstitialAdCount", 0) >= interstitialVideoAdThreshold)
                            shouldShowInterstitial = true;

                        shouldShowVideo = false;
                    }
                }

                if (shouldShowVideo)
                {
                    fullScreenAdShown = true;

                    Instance.ShowVideo();

                    // Counters and playing time reset right after the request, whether or not the
                    // provider shows the ad; a failed attempt is reported through the events
                    // instead.
                    PlayerPrefs.SetInt("BigTimePlayerShowVideoAdCount", 0);
                    PlayerPrefs.SetInt("BigTimePlayerLostGameInterstitialAdCount", 0);

                    MiniGameProperties.Instance.PlayingTimeSinceLastAd = 0;
                }
                else if (shouldShowInterstitial)
                {
                    fullScreenAdShown = true;

                    Instance.ShowInterstitial();

                    PlayerPrefs.SetInt("BigTimePlayerLostGameInterstitialAdCount", 0);

                    MiniGameProperties.Instance.PlayingTimeSinceLastAd = 0;
                }
            }

            if (!fullScreenAdShown)
            {
                VideoAdDidFailed();
            }
        }

        /// <summary>
        /// True if any registered provider reports a banner up.
        /// </summary>
        private bool IsBannerShowing()
        {
            for (int i = 0; i < _implementations.Length; i++)
            {
                if (_implementations[i] != null && _implementations[i].IsBannerShowing)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
