/*
 * Base component for one ad provider. Subclasses implement the show and remove calls, then call
 * the protected event methods as their ads open, close or fail. Those methods pause and mute audio
 * around full-screen ads and take the banner down while one is up. They restore both afterwards
 * and forward each outcome to AdMediator.Instance. Update also removes a showing banner whenever
 * the current panel is not one where banners are allowed.
 */
using UnityEngine;

namespace TALNETRO
{
    public abstract class AdImplementation : MonoBehaviour
    {
        /// <summary>
        /// AdMediator.Awake uses this enum value, cast to int, as this component's array slot. Each
        /// provider needs a distinct value, and the component must sit on or under the mediator's
        /// GameObject to be found.
        /// </summary>
        public AdProviders Provider;
        protected bool interstitialReady;
        protected bool videoReady;

        /// <summary>
        /// Set by BannerStarted and cleared by BannerDismissed, so subclasses report banner state
        /// only through those calls; Update and AdMediator read it.
        /// </summary>
        private bool _isBannerShowing;
        public bool IsBannerShowing { get { return _isBannerShowing; } }

        public abstract void Initialize();
        public abstract void RemoveBanner(bool cleanUp = false);
        public abstract bool ShowBanner();
        public abstract bool ShowInterstitial();
        public abstract bool ShowVideo(int reward = 0);
        public abstract bool ShowOffersWall();
        public abstract long CheckReward();

        /// <summary>
        /// Loop path captured before a full-screen ad pauses audio, so ClosingFullScreenAd can
        /// restart that music if resuming alone does not bring it back.
        /// </summary>
        string _backgroundMusicPathCurrentlyPlaying = string.Empty;

        /// <summary>
        /// Order matters: the loop path is read before Pause and Mute, while the music is still the
        /// current loop.
        /// </summary>
        void AboutToShowFullScreenAd()
        {
            AdMediator.Instance.DestroyBanner();


            _backgroundMusicPathCurrentlyPlaying = AudioManager.PathOfCurrentLoopPlaying();
            AudioManager.Pause();
            AudioManager.Mute();

        }

        void ClosingFullScreenAd()
        {
            AdMediator.Instance.ShowBanner();


            // Unmute comes before Resume so resumed audio is heard. The recorded loop is then
            // checked and, if it is not playing as music, started again.
            AudioManager.UnMute();
            AudioManager.Resume();

            if (!string.IsNullOrEmpty(_backgroundMusicPathCurrentlyPlaying))
            {
                if (!AudioManager.IsPlaying(_backgroundMusicPathCurrentlyPlaying, SoundType.MUSIC))
                {
                    // If music is still not playing for some reason, Play it again.
                    AudioManager.PlayLoop(_backgroundMusicPathCurrentlyPlaying, SoundType.MUSIC, 1, false, 2f);
                }
            }
        }

        protected void InterstitialStarted()
        {
            AboutToShowFullScreenAd();
        }

        protected void InterstitialEnded()
        {
        }

        /// <summary>
        /// Banner and audio are restored before the mediator is told, so listeners of the finished
        /// events run with the normal screen state back.
        /// </summary>
        protected void InterstitialClosed()
        {
            ClosingFullScreenAd();

            AdMediator.Instance.InterstitialAdComplete();
        }

        protected void InterstitialFailed()
        {
            PlatformDebugConsole.Print("***InterstitialFailed***");

            ClosingFullScreenAd();

            AdMediator.Instance.InterstitialAdDidFailed();
        }

        protected void VideoAdOpened()
        {
            PlatformDebugConsole.Print("***VideoAdOpened***");

            AboutToShowFullScreenAd();
        }

        protected void VideoAdStarted()
        {
            PlatformDebugConsole.Print("***VideoAdStarted***");

            AboutToShowFullScreenAd();
        }

        protected void VideoAdEnded()
        {
            PlatformDebugConsole.Print("***VideoAdEnded***");
        }

        protected void VideoAdClosed()
        {
            PlatformDebugConsole.Print("***VideoAdClosed***");

            ClosingFullScreenAd();

            AdMediator.Instance.VideoAdClosed();
        }

        protected void RewardVideoAdComplete()
        {
            PlatformDebugConsole.Print("***RewardVideoAdComplete***");

            AdMediator.Instance.RewardVideoAdDidComplete();
        }

        /// <summary>
        /// Clears videoReady so the subclass treats the video as not loaded. It then restores
        /// banner and audio and lets the mediator raise the no-reward event.
        /// </summary>
        public void VideoShowFailed()
        {
            PlatformDebugConsole.Print("***VideoShowFailed***");

            videoReady = false;
            ClosingFullScreenAd();

            AdMediator.Instance.VideoAdDidFailed();
        }

        protected void BannerStarted()
        {
            _isBannerShowing = true;
        }

        protected void BannerDismissed()
        {
            _isBannerShowing = false;
        }

        protected void BannerFailed()
        {

        }

        /// <summary>
        /// Runs every frame while a banner is up. invalidCase starts true and is cleared by any
        /// allowed context: the game-over panel, the free-stuff panel opened straight from game
        /// over, or a slot scene outside single-game builds. Any other context destroys every
        /// banner through the mediator.
        /// </summary>
        void Update()
        {
            if (_isBannerShowing)
            {
                bool invalidCase = true;

                if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                {
                    if (PanelManager.Instance.type == PANEL.GAMEOVER)
                        invalidCase = false;

                    if (PanelManager.Instance.lastType == PANEL.GAMEOVER && PanelManager.Instance.type == PANEL.FREE_STUFF)
                        invalidCase = false;
                }
                else
                {
                    if (PanelManager.Instance.type == PANEL.GAMEOVER)
                        invalidCase = false;

                    if (PanelManager.Instance.lastType == PANEL.GAMEOVER && PanelManager.Instance.type == PANEL.FREE_STUFF)
                        invalidCase = false;
                    
                    if (SceneManager.Instance.IsSlot)
                        invalidCase = false;
                }

                if (invalidCase)
                {
                    AdMediator.Instance.DestroyBanner();
                }

            }
        }


    }
}
