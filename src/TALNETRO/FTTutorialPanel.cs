/*
 * First-play tutorial panel: on enable it subscribes to the user-info events of
 * NetworkCommunication. When Constants.IS_FIRST_PLAY is set, it also shows the loader and requests
 * the user's start data. Success fills the strip panel with the returned data, and failure marks
 * the player offline. Both paths hide the loader and call SetTutorial, which uses a PlayerPrefs
 * flag and the profile to decide whether to show the tutorial popup. Opening and closing also fade
 * the optional icon groups.
 */
using System.Collections;
using UnityEngine;

namespace TALNETRO
{
    public class FTTutorialPanel : Panel
    {
        public SpriteFade GameIcons;
        public SpriteFade SlotIcons;

        void OnEnable()
        {
            // These handlers are added here and removed in OnDisable, so each enable adds one
            // handler per event.
            NetworkCommunication.OnUserInfoSucceed += HandleOnUserInfoSucceed;
            NetworkCommunication.OnUserInfoFailed += HandleOnUserInfoFailed;

            OnEnabled();
            Debug.Log("FTTutorialPanel");

            if (Constants.IS_FIRST_PLAY)
            {
                ForegroundManager.Instance.ShowLoader(true, false);
                NetworkCommunication.Instance.GetUserStart();
            }
        }

        void OnDisable()
        {
            NetworkCommunication.OnUserInfoSucceed -= HandleOnUserInfoSucceed;
            NetworkCommunication.OnUserInfoFailed -= HandleOnUserInfoFailed;

            OnDisabled();
        }

        private void SetWorld(bool isEnable, Vector3 localPosition, Vector3 localEulerAngle)
        {
        }

        void HandleOnUserInfoFailed()
        {
            // This stops any coroutines running on this panel before hiding the loader and going
            // on in offline mode.
            StopAllCoroutines();
            ForegroundManager.Instance.HideLoader();
            ForegroundManager.Instance.stripPanel.SetPlayerOffline();
            SetTutorial();
        }

        void HandleOnUserInfoSucceed(LanlaTix.UserInfo userInfo, LanlaTix.UserRefInfo userRefInfo, LanlaTix.UserDailyInfo userDailyInfo)
        {
            ForegroundManager.Instance.stripPanel.SetUserData(userInfo, userRefInfo, userDailyInfo);
            ForegroundManager.Instance.stripPanel.SetPlayerData(userInfo);
            ForegroundManager.Instance.HideLoader();
            SetTutorial();
        }

        /// <summary>
        /// When the profile says the tutorial is not viewed, the flag decides. Flag 0 sets the flag
        /// to 1 and opens the tutorial popup, whose callback hides the loader and logs an event.
        /// Flag 1 calls TutorialSaw and then just hides the loader. When the profile already marks
        /// the tutorial viewed, the flag is set to 1 and the loader hidden.
        /// </summary>
        void SetTutorial()
        {
            if (!PlayerProfile.IsDailyViewed)
            {
                // The daily countdown flag is cleared whenever the profile says the daily item has
                // not been viewed.
                Constants.IS_DAILY_COUNTDOWN = false;
            }

            if (PlayerPrefs.GetInt("BigTimeShowedTutorials", 0) == 1 && !PlayerProfile.IsTutorialViewed)
            {
                NetworkCommunication.Instance.TutorialSaw();
            }

            if (PlayerPrefs.GetInt("BigTimeShowedTutorials", 0) == 0 && !PlayerProfile.IsTutorialViewed)
            {
                PlayerPrefs.SetInt("BigTimeShowedTutorials", 1);
                ForegroundManager.Instance.OpenStaticPopup(POPUP.NEW_TUTORIAL, delegate
                {
                    ForegroundManager.Instance.HideLoader();

                    UnityEngine.Analytics.Analytics.CustomEvent("Completed Intro", new System.Collections.Generic.Dictionary<string, object>
                    {
                    });
                });
            }
            else
            {
                PlayerPrefs.SetInt("BigTimeShowedTutorials", 1);
                ForegroundManager.Instance.HideLoader();
            }
        }

        public override void Init()
        {
            base.Init();

            _panelType = PANEL.FIRST_TUTORIAL;
            _isShowStripPanel = false;
            _isFadeInPanel = true;
            InitiliazeTransition();
        }

        public override void Open(bool openingFromQueue = false)
        {
            base.Open(openingFromQueue);
            // Either icon group may be unassigned; null ones are skipped in both Open and Close.
            if (GameIcons != null)
            {
                GameIcons.FadeIn();
            }
            if (SlotIcons != null)
            {
                SlotIcons.FadeIn();
            }
        }

        public override void Close(bool openingSlidingChild = false)
        {
            base.Close(openingSlidingChild);
            if (GameIcons != null)
            {
                GameIcons.FadeOut();
            }
            if (SlotIcons != null)
            {
                SlotIcons.FadeOut();
            }
        }

        public override void AddListeners()
        {
            base.AddListeners();
        }

        public override void RemoveListeners()
        {
        }

        private void WorldFade(bool isIn)
        {
        }

        /// <summary>
        /// Polls animator layer 0 at each frame end until it is not transitioning and its current
        /// state is named Closed. It then deactivates the animator's GameObject.
        /// </summary>
        private IEnumerator WaitForClose(Animator ani)
        {
            bool closedStateReached = false;
            bool wantToClose = true;
            while (!closedStateReached && wantToClose)
            {
                if (!ani.IsInTransition(0))
                    closedStateReached = ani.GetCurrentAnimatorStateInfo(0).IsName("Closed");

                yield return new WaitForEndOfFrame();
            }
            if (wantToClose)
            {
                ani.gameObject.SetActive(false);
            }
        }

        public override void OnPanelReady()
        {
            base.OnPanelReady();
        }
    }
}
