/*
 * Drives a top-bar strip in the UI: it shows the player's name, the prize and charity pot sizes,
 * the ticket count and one rotating countdown or status line, and it moves a draw through its
 * phases. Each frame, Update checks the connection and calls PotUpdate. PotUpdate counts the draw
 * or announcement time down from wall-clock deltas and hands a formatted string to
 * AnimateCountDown, which picks the localized message, pulse animation and colour. Phase is shared
 * through the static flags Constants.IS_ANNOUNCEMENT and Constants.IS_DRAWING, and server replies
 * arrive through static NetworkCommunication events. The countdown handlers subscribe just before
 * each GetCurrentCountDown request and remove themselves when it answers. When the announcement
 * countdown reaches zero, SetDrawTicket starts TryToGetWinner, and SetWinner stores the result in
 * PlayerPrefs before opening the TALNETRO_VORTEX panel.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

namespace TALNETRO
{
    /// <summary>
    /// The attribute guarantees a Button exists, so the GetComponent fallbacks in OnEnable and
    /// UpdateStripPanel never return null when the field was left unassigned.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class StripBtnOnline : MonoBehaviour
    {
        /// <summary>
        /// Prefix joined to each k* suffix below to form the localization keys passed to
        /// CountDownLocalText; for example TRANSLATE_KEY + kLoad yields "TALNETRO.TopBar.Load".
        /// </summary>
        const string TRANSLATE_KEY = "TALNETRO.TopBar.";

        const string kNoDraw = "NoDraw";
        const string kTabulate = "Tabulate";
        const string kLoad = "Load";
        const string kNoInternet = "NoInternet";
        const string kNoConnection = "NoConnection";
        const string kTALNETRO = "TALNETRO";
        const string kAllTicket = "AllTicket";
        const string kAllTicket2 = "AllTicket2";
        const string kCountDown = "CountDown";
        const string kTALNETROIs = "TALNETROIs";
        const string kAvgTicket = "AvgTicket";
        const string kBoosterExp = "BoosterExp";

        const string AND_THE_WINRS_IS = "And the TALNETRO is...";

        /// <summary>
        /// Both values are seconds. Update compares them with _timeCheckForSync (whole seconds
        /// left) and with _timeAlive modulo 600 to space out countdown and average-ticket requests.
        /// </summary>
        const int TIME_SYNC_HOUR = 3600;
        const int TIME_SYNC_MIN = 600;

        public LevelSlider levelSlider;

        public GameObject pauseIcon;
        public GameObject homeIcon;
        public GameObject infoIcon;

        public GameObject glow;

        public Text potSize;
        public Text charityPotSize;
        public Text ticketSize;
        public Text drawText;
        public Text nameText;

        public string particleName;

        public Animator drawTextAnimator;

        public Color textColor = Color.white;

        public Animator ticketAnimator;
        public Animator bigtimeAnimator;
        public Animator charityAnimator;

        public GameObject exclamation;
        public Transform homeButton;
        public Transform talnetroButton;
        public Transform charityButton;
        public Transform bankButton;
        public Transform freeButton;
        public Transform settingButton;
        public Transform overlay;
        public Button button;

        public LocalizedTextUI CountDownLocalText;
        public GameObject noConnectionAlert1;
        public GameObject noConnectionAlert2;
        public GameObject ticketLock;

        /// <summary>
        /// Wall-clock reference for the draw countdown; PotUpdate advances it only by the whole
        /// seconds it subtracts, so the fraction left over carries into the next frame.
        /// </summary>
        DateTime _oldTime;
        /// <summary>
        /// Same role as _oldTime, but for timeLeftInSecondsToAnnouncement. Several paths reset it
        /// to now so the announcement countdown restarts from the moment an announcement begins or
        /// a sync answers.
        /// </summary>
        DateTime _oldAnnounceTime;

        /// <summary>
        /// While true, AnimateCountDown keeps drawTextAnimator in its "Playing" state.
        /// </summary>
        bool _isBumping;
        /// <summary>
        /// While true, AnimateCountDown tints drawText with textColor instead of white.
        /// </summary>
        bool _isColorChange;
        /// <summary>
        /// When set by HideMessage, AnimateCountDown blanks drawText. ShowDrawMessage and
        /// ResetValue clear it.
        /// </summary>
        bool _isFinishedDraw;
        /// <summary>
        /// Makes the first UpdateStripPanel after ResetValue display tickets without the gain
        /// effect.
        /// </summary>
        bool _isLoadFirstTime;
        /// <summary>
        /// Guards SetAnouncementTicket so it runs once per announcement; several callers set it
        /// back to false on purpose before calling it again.
        /// </summary>
        bool _isShowAnnouncement;

        /// <summary>
        /// Ticket count currently shown. AddVisualTicketDisplay* raise it without touching the
        /// decrypted value, and UpdateTicket resynchronises it.
        /// </summary>
        long _lastTicketAmt;
        /// <summary>
        /// Decrypted PlayerProfile.DrawPoints. During a draw it is replaced by the last draw
        /// credit.
        /// </summary>
        long _currentTicketAmt;

        /// <summary>
        /// Number of TryToGetWinner attempts compared with Constants.MAX_TRIES; SetWinner and
        /// ResetValue reset it to zero.
        /// </summary>
        int _tryCount;

        long _potAmt;
        long _charityPotAmt;

        /// <summary>
        /// Index 0 to 3 choosing which announcement message AnimateCountDown shows; Annoucement
        /// advances it.
        /// </summary>
        int _announceCount;

        /// <summary>
        /// Copy of whichever countdown is running, in whole seconds, kept so Update can decide
        /// whether to resync.
        /// </summary>
        long _timeCheckForSync;

        string _lastBooster = string.Empty;

        /// <summary>
        /// Seconds since reset, accumulated from deltaTime. Update uses its value modulo 60 to
        /// rotate strip messages and modulo 600 to time periodic requests.
        /// </summary>
        float _timeAlive;
        /// <summary>
        /// Seconds since the announcement message last changed; Annoucement resets it on each
        /// change.
        /// </summary>
        float _timeAnnounce;

        AutoActiveParticle _particle;

        /// <summary>
        /// Near-black background for each section that is not highlighted.
        /// </summary>
        Color _defaultBg = new Color(2 / 255f, 2 / 255f, 2 / 255f);
        /// <summary>
        /// Grey background that marks the section a Mask* method highlights.
        /// </summary>
        Color _tutorialBg = new Color(84 / 255f, 84 / 255f, 84 / 255f);

        /// <summary>
        /// Set when a countdown request has been sent for the current trigger, so the per-frame
        /// checks in PotUpdate do not send it again within the same second. It is cleared when a
        /// request fails or a new phase starts.
        /// </summary>
        bool _isSynceTime;

        bool _isSkipAddCredit;

        /// <summary>
        /// Set on application pause while a pot is live and announcement time is not negative;
        /// consumed and cleared on resume.
        /// </summary>
        bool _isCacheOnDraw;

        /// <summary>
        /// Recomputed on every read. It is true while 1 to 300 seconds remain to the draw, or,
        /// failing that, while 1 to 2700 seconds remain to the announcement. Example:
        /// timeLeftInSeconds 120 gives true; both timers at 0 or below give false.
        /// </summary>
        public bool IsSkipAddCredit
        {
            get
            {
                if (Constants.TIME_TO_DRAW.timeLeftInSeconds <= 300 &&
                    Constants.TIME_TO_DRAW.timeLeftInSeconds > 0)
                {
                    _isSkipAddCredit = true;
                }
                else if (Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement <= 2700 &&
                        Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement > 0)
                {
                    _isSkipAddCredit = true;
                }
                else
                {
                    _isSkipAddCredit = false;
                }

                return _isSkipAddCredit;
            }
        }

        /// <summary>
        /// Resolved by name in Awake. MaskTicket, MaskCharityPot and MaskPrizePot return these
        /// world positions.
        /// </summary>
        Transform _potParticle, _ticketParticle, _charityParticle;
        Image _bgPot, _bgTicket, _bgCharity;

        /// <summary>
        /// Runs on each enable, so lookups are lazy and listeners are re-registered. The particle,
        /// button listener and winner events are wired here, a countdown request is sent when a
        /// game scene has a loaded pot without an id while an announcement is pending, and the
        /// three section backgrounds go back to the default colour.
        /// </summary>
        void OnEnable()
        {
            if (button == null)
                button = GetComponent<Button>();

            if (_particle == null)
            {
                // GameObject.Find only returns active objects. GetComponentsInChildren with true
                // also searches inactive children, and the first match is used.
                GameObject collectParticlePot = GameObject.Find(particleName);

                if (collectParticlePot != null)
                {
                    var particles = collectParticlePot.GetComponentsInChildren<AutoActiveParticle>(true);

                    if (particles != null && particles.Length > 0)
                        _particle = particles[0];
                }
            }

            // Falls back to the shared top ticket particle when the named object is missing or has
            // no AutoActiveParticle.
            if (_particle == null)
                _particle = ForegroundManager.Instance.ticketParticleTop;

            if (_particle != null)
                _particle.ToggleParticle(false);

            UpdateIcon();

            // Removing first keeps a re-enable from adding ClickButton twice.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ClickButton);

            // Winner events live for the whole enabled period, whereas the countdown events are
            // attached per request in PotUpdate.
            NetworkCommunication.OnWinnersReceived += OnWinnersRecieved;
            NetworkCommunication.OnWinnersFailed += OnWinnersFailed;
            
            var platformMode = ExclusiveConstants.SINGLE_GAME_PLATFORM;

            // Same pattern throughout the class: in single-game platform mode the scene is read
            // from PlatformPanelManager, otherwise from SceneManager.
            var isGameScene = platformMode? PlatformPanelManager.Instance.currentScene == SCENE.GAME : SceneManager.Instance.currentScene == SCENE.GAME;
            
            if (isGameScene)
            {
                if (Constants.IS_POT_LOADED)
                {
                    if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
                    {
                        if (_isShowAnnouncement || Constants.IS_ANNOUNCEMENT)
                        {
                            NetworkCommunication.Instance.GetCurrentCountDown();
                        }
                    }
                }
            }

            // The ticket background sits on the ticket animator's parent, while the pot and
            // charity backgrounds sit on the animator objects themselves, so these lookups depend
            // on that hierarchy.
            if (_bgPot == null)
                _bgPot = bigtimeAnimator.GetComponent<Image>();

            if (_bgTicket == null)
                _bgTicket = ticketAnimator.transform.parent.GetComponent<Image>();

            if (_bgCharity == null)
                _bgCharity = charityAnimator.GetComponent<Image>();

            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;
        }

        /// <summary>
        /// StopAllCoroutines also cancels a pending TryToGetWinner wait and the effect chain. Both
        /// event pairs are removed, which is harmless for a pair that was never attached.
        /// </summary>
        void OnDisable()
        {
            StopAllCoroutines();

            button.onClick.RemoveAllListeners();

            NetworkCommunication.OnWinnersReceived -= OnWinnersRecieved;
            NetworkCommunication.OnWinnersFailed -= OnWinnersFailed;

            NetworkCommunication.OnCountDownSucceed -= OnCountDownSucceed;
            NetworkCommunication.OnCountDownFailed -= OnCountDownFailed;
        }

        /// <summary>
        /// Ignored unless a draw is in progress. A null or empty list ends the draw without calling
        /// SetWinner, leaving the strip in countdown mode.
        /// </summary>
        private void OnWinnersRecieved(List<Winner> winnerLists)
        {
            if (Constants.IS_DRAWING)
            {
                if (winnerLists != null && winnerLists.Count >= 1)
                {
                    SetWinner(winnerLists);
                }
                else
                {
                    Constants.IS_DRAWING = false;
                }
            }
        }

        /// <summary>
        /// Only clears the drawing flag, so no winner panel opens after a failed request.
        /// </summary>
        private void OnWinnersFailed()
        {
            if (Constants.IS_DRAWING)
            {
                Constants.IS_DRAWING = false;
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes both events first, so each subscription in PotUpdate
        /// yields at most one callback. _isShowAnnouncement is forced to false in each branch so
        /// SetAnouncementTicket, which only acts when the flag is false, runs again.
        /// </summary>
        private void OnCountDownSucceed()
        {
            NetworkCommunication.OnCountDownSucceed -= OnCountDownSucceed;
            NetworkCommunication.OnCountDownFailed -= OnCountDownFailed;

            _oldAnnounceTime = DateTime.UtcNow;

            if (Constants.IS_ANNOUNCEMENT)
            {
                _isShowAnnouncement = false;
                SetAnouncementTicket();
            }
            else if (Constants.TIME_TO_DRAW.potName != string.Empty)
            {
                if (Constants.TIME_TO_DRAW.timeLeftInSeconds <= 0)
                {
                    _isShowAnnouncement = false;
                    // Removing the trigger key stops AnimateCountDown's no-draw branch from
                    // starting the announcement a second time.
                    PlayerPrefs.DeleteKey("BigTimeAnnoucementTrigger");
                    SetAnouncementTicket();
                }

                return;
            }
            else
            {
                if (PlayerPrefs.GetInt("BigTimeAnnoucementTrigger", 0) == 1)
                {
                    PlayerPrefs.DeleteKey("BigTimeAnnoucementTrigger");
                    _isShowAnnouncement = false;
                    SetAnouncementTicket();
                }

                return;
            }
        }

        /// <summary>
        /// Clears _isSynceTime so PotUpdate may send another request on a later qualifying frame,
        /// and restarts the announcement reference time.
        /// </summary>
        private void OnCountDownFailed()
        {
            PlatformDebugConsole.Print("Countdown Failed");
            
            NetworkCommunication.OnCountDownSucceed -= OnCountDownSucceed;
            NetworkCommunication.OnCountDownFailed -= OnCountDownFailed;
            
            _isSynceTime = false;
            _oldAnnounceTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Tutorial highlight of the ticket section. It greys that background, hides every
        /// navigation button, shows the overlay and restacks siblings so the ticket group draws on
        /// top with the overlay directly below it. Example: if the ticket group lands at index 7,
        /// the overlay goes to 6, the pot to 5, the charity to 4 and drawText to 3. The index
        /// arithmetic stacks them correctly only when they share one parent.
        /// </summary>
        public Vector3 MaskTicket()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _tutorialBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            // The ticket group is two levels above ticketAnimator, while the pot and charity
            // groups are one level above theirs.
            ticketAnimator.transform.parent.parent.SetAsLastSibling();
            int siblingIndex = ticketAnimator.transform.parent.parent.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            bigtimeAnimator.transform.parent.SetSiblingIndex(siblingIndex - 2);
            charityAnimator.transform.parent.SetSiblingIndex(siblingIndex - 3);
            drawText.transform.SetSiblingIndex(siblingIndex - 4);

            return _ticketParticle.position;
        }

        /// <summary>
        /// Same restacking as MaskTicket with the charity group on top; the ticket group is pushed
        /// below the prize pot.
        /// </summary>
        public Vector3 MaskCharityPot()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _tutorialBg;

            homeButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            charityAnimator.transform.parent.SetAsLastSibling();
            int siblingIndex = charityAnimator.transform.parent.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            bigtimeAnimator.transform.parent.SetSiblingIndex(siblingIndex - 2);
            ticketAnimator.transform.parent.parent.SetSiblingIndex(siblingIndex - 3);
            drawText.transform.SetSiblingIndex(siblingIndex - 4);

            return _charityParticle.position;
        }

        /// <summary>
        /// Same restacking with the prize pot group on top, then overlay, ticket, charity and
        /// drawText beneath.
        /// </summary>
        public Vector3 MaskPrizePot()
        {
            _bgPot.color = _tutorialBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            bigtimeAnimator.transform.parent.SetAsLastSibling();
            int siblingIndex = bigtimeAnimator.transform.parent.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            ticketAnimator.transform.parent.parent.SetSiblingIndex(siblingIndex - 2);
            charityAnimator.transform.parent.SetSiblingIndex(siblingIndex - 3);
            drawText.transform.SetSiblingIndex(siblingIndex - 4);

            return _potParticle.position;
        }

        /// <summary>
        /// Highlights the home button. Unlike the section masks, all three backgrounds stay default
        /// and five siblings are stacked under it. Example: home at index 9 puts the overlay at 8
        /// and drawText at 4.
        /// </summary>
        public Vector3 MaskHomeBtn()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            charityButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            homeButton.gameObject.SetActive(true);
            homeButton.transform.SetAsLastSibling();
            int siblingIndex = homeButton.transform.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            ticketAnimator.transform.parent.parent.SetSiblingIndex(siblingIndex - 2);
            charityAnimator.transform.parent.SetSiblingIndex(siblingIndex - 3);
            bigtimeAnimator.transform.parent.SetSiblingIndex(siblingIndex - 4);
            drawText.transform.SetSiblingIndex(siblingIndex - 5);

            // The exclamation marker is shown only when the player has no charity set.
            exclamation.SetActive(!PlayerProfile.IsCharity);

            return homeButton.transform.position;
        }

        /// <summary>
        /// Same layout as MaskHomeBtn but raising the charity button, with the same exclamation
        /// rule.
        /// </summary>
        public Vector3 MaskCharityBtn()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            charityButton.gameObject.SetActive(true);
            charityButton.transform.SetAsLastSibling();
            int siblingIndex = charityButton.transform.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            ticketAnimator.transform.parent.parent.SetSiblingIndex(siblingIndex - 2);
            charityAnimator.transform.parent.SetSiblingIndex(siblingIndex - 3);
            bigtimeAnimator.transform.parent.SetSiblingIndex(siblingIndex - 4);
            drawText.transform.SetSiblingIndex(siblingIndex - 5);

            exclamation.SetActive(!PlayerProfile.IsCharity);

            return charityButton.transform.position;
        }

        /// <summary>
        /// Same layout as MaskHomeBtn for the TALNETRO button, without touching the exclamation
        /// marker.
        /// </summary>
        public Vector3 MaskTalnetroBtn()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            talnetroButton.gameObject.SetActive(true);
            talnetroButton.transform.SetAsLastSibling();
            int siblingIndex = talnetroButton.transform.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            ticketAnimator.transform.parent.parent.SetSiblingIndex(siblingIndex - 2);
            charityAnimator.transform.parent.SetSiblingIndex(siblingIndex - 3);
            bigtimeAnimator.transform.parent.SetSiblingIndex(siblingIndex - 4);
            drawText.transform.SetSiblingIndex(siblingIndex - 5);
            return talnetroButton.transform.position;
        }

        /// <summary>
        /// Same layout for the bank button, also leaving the exclamation marker unchanged.
        /// </summary>
        public Vector3 MaskBankBtn()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);

            bankButton.gameObject.SetActive(true);
            bankButton.transform.SetAsLastSibling();
            int siblingIndex = bankButton.transform.GetSiblingIndex();
            overlay.SetSiblingIndex(siblingIndex - 1);
            ticketAnimator.transform.parent.parent.SetSiblingIndex(siblingIndex - 2);
            charityAnimator.transform.parent.SetSiblingIndex(siblingIndex - 3);
            bigtimeAnimator.transform.parent.SetSiblingIndex(siblingIndex - 4);
            drawText.transform.SetSiblingIndex(siblingIndex - 5);
            return bankButton.transform.position;
        }

        /// <summary>
        /// Dims everything: the overlay becomes the last sibling and nothing is raised above it.
        /// </summary>
        public void MaskAll()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(true);
            overlay.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Hides the overlay and also leaves every navigation button hidden. It does not restore
        /// the sibling order the Mask* methods changed.
        /// </summary>
        public void UnMask()
        {
            _bgPot.color = _defaultBg;
            _bgTicket.color = _defaultBg;
            _bgCharity.color = _defaultBg;

            homeButton.gameObject.SetActive(false);
            talnetroButton.gameObject.SetActive(false);
            bankButton.gameObject.SetActive(false);
            charityButton.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            settingButton.gameObject.SetActive(false);
            overlay.gameObject.SetActive(false);
        }

        /// <summary>
        /// Chooses which single icon the strip button shows. In a game scene, the title panel shows
        /// home (none during the first-time tutorial), no panel shows pause, and any other panel
        /// shows none; the main scene shows none. Any other scene leaves the icons as they were.
        /// ClickButton mirrors these cases.
        /// </summary>
        public void UpdateIcon()
        {
            // Update strip panel button
            var platformMode = ExclusiveConstants.SINGLE_GAME_PLATFORM;

            var isGameScene = platformMode? PlatformPanelManager.Instance.currentScene == SCENE.GAME : SceneManager.Instance.currentScene == SCENE.GAME;
            
            var isMainScene = platformMode? PlatformPanelManager.Instance.currentScene == SCENE.MAIN : SceneManager.Instance.currentScene == SCENE.MAIN;
            
            if (isGameScene)
            {
                if (PanelManager.Instance.type == PANEL.GAME_TITLE)
                {
                    if (Constants.IS_FIRST_TIME_TUTORIAL)
                    {
                        infoIcon.SetActive(false);
                        pauseIcon.SetActive(false);
                        homeIcon.SetActive(false);
                    }
                    else
                    {
                        infoIcon.SetActive(false);
                        pauseIcon.SetActive(false);
                        homeIcon.SetActive(true);
                    }
                }
                else if (PanelManager.Instance.type == PANEL.NONE)
                {
                    infoIcon.SetActive(false);
                    pauseIcon.SetActive(true);
                    homeIcon.SetActive(false);
                }
                else
                {
                    infoIcon.SetActive(false);
                    pauseIcon.SetActive(false);
                    homeIcon.SetActive(false);
                }
            }
            else if (isMainScene)
            {
                infoIcon.SetActive(false);
                pauseIcon.SetActive(false);
                homeIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Called from Start. It zeroes the timers, counters, flags and cached pot sizes so the
        /// next frame rebuilds every label. _lastTicketAmt, _announceCount and _isShowAnnouncement
        /// are not reset here.
        /// </summary>
        public void ResetValue()
        {
            _oldTime = DateTime.UtcNow;
            _oldAnnounceTime = DateTime.UtcNow;

            _timeCheckForSync = 0;

            _tryCount = 0;
            _isBumping = false;
            _isColorChange = false;
            _isFinishedDraw = false;
            _isLoadFirstTime = false;
            _isSynceTime = false;

            _timeAlive = 0;
            _timeAnnounce = 0;

            _potAmt = 0;
            _charityPotAmt = 0;

            overlay.gameObject.SetActive(false);
        }

        /// <summary>
        /// Re-bases both countdown references on now, so time already elapsed is not subtracted
        /// again.
        /// </summary>
        public void ResetTime()
        {
            _oldTime = DateTime.UtcNow;
            _oldAnnounceTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Acts on the icon UpdateIcon would show. On the game title panel it returns to game
        /// selection (blocked during the first-time tutorial); during play it pauses; in the main
        /// scene it opens the info popup. Outside platform mode the main-scene path also blurs and
        /// stops the scrolling game icons first.
        /// </summary>
        private void ClickButton()
        {
            var platformMode = ExclusiveConstants.SINGLE_GAME_PLATFORM;
            
            if (platformMode)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.GAME)
                {
                    // Game over

                    if (PanelManager.Instance.type == PANEL.GAME_TITLE)
                    {
                        if (!Constants.IS_FIRST_TIME_TUTORIAL)
                            PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
                    }

                    // Game start

                    else if (PanelManager.Instance.type == PANEL.NONE)
                    {
                        PlatformPanelManager.Instance.Pause(true);
                    }
                }
                else if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    if (!Constants.IS_FIRST_TIME_TUTORIAL)
                        ForegroundManager.Instance.OpenPopupSpecial(POPUP.INFO);
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.GAME)
                {
                    // Game over

                    if (PanelManager.Instance.type == PANEL.GAME_TITLE)
                    {
                        if (!Constants.IS_FIRST_TIME_TUTORIAL)
                            SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
                    }

                    // Game start

                    else if (PanelManager.Instance.type == PANEL.NONE)
                    {
                        SceneManager.Instance.Pause(true);
                    }
                }
                else if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    if (!Constants.IS_FIRST_TIME_TUTORIAL)
                    {
                        PanelManager.Instance.BlurGameSelectionIcons();
                        PanelManager.Instance.DeactivateScrollingIcons();
                        ForegroundManager.Instance.OpenPopupSpecial(POPUP.INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the first OnEnable. Transform.Find returns null when a child name is
        /// missing, and the Mask* method that returns that position would then fail.
        /// </summary>
        void Awake()
        {
            _potParticle = bigtimeAnimator.transform.Find("particlePot");
            _charityParticle = charityAnimator.transform.Find("particleCharity");
            _ticketParticle = ticketAnimator.transform.parent.Find("particleTicket");
        }

        // Use this for initialization
        void Start()
        {
            ResetValue();
        }

        /// <summary>
        /// On pause it only records whether a live pot's announcement time had not gone negative.
        /// On resume, outside draw or announcement, it refreshes the average and countdown if
        /// either timer has more than 20 seconds left. Inside those phases it estimates the
        /// remaining announcement time locally; for example, 30 seconds left after a 45-second
        /// pause gives -15, so user info is fetched instead. The flag is cleared on every resume.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause == false)
            {
                // Resume

                if (NetworkListener.Instance.AbleToConnectWithNetwork(false) && NetworkCommunication.Instance.registered && Pots.Instance.AllowDraws)
                {
                    if (Pots.Instance.CurrentPot.PotId != string.Empty && Pots.Instance.CurrentPot.PotId != null)
                    {
                        if (!Constants.IS_DRAWING && !Constants.IS_ANNOUNCEMENT)
                        {
                            if (Constants.TIME_TO_DRAW.timeLeftInSeconds > 20 || Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement > 20)
                            {
                                NetworkCommunication.Instance.GetAverageTicketAmt();
                                NetworkCommunication.Instance.GetCurrentCountDown();
                            }
                        }
                        else
                        {
                            if (_isCacheOnDraw)
                            {
                                // The estimate stays local; the shared timer itself is only
                                // updated by PotUpdate or a server reply.
                                float timeLeftInSec = Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement;
                                var newSpan = DateTime.UtcNow - _oldAnnounceTime;
                                if (newSpan.TotalSeconds >= 1)
                                {
                                    timeLeftInSec -= Mathf.FloorToInt((float)newSpan.TotalSeconds);
                                }

                                if (timeLeftInSec <= 0f)
                                {
                                    NetworkCommunication.Instance.GetUserInfo();
                                }
                                else
                                {
                                    NetworkCommunication.Instance.GetAverageTicketAmt();
                                    NetworkCommunication.Instance.GetCurrentCountDown();
                                }
                            }
                        }
                    }
                }

                _isCacheOnDraw = false;
            }
            else
            {
                // Pause

                if (NetworkListener.Instance.AbleToConnectWithNetwork(false) && NetworkCommunication.Instance.registered && Pots.Instance.AllowDraws)
                {
                    if (Pots.Instance.CurrentPot.PotId != string.Empty && Pots.Instance.CurrentPot.PotId != null)
                    {
                        if (Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement >= 0)
                        {
                            _isCacheOnDraw = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offline frames still advance _timeAlive but skip PotUpdate, so neither countdown
        /// decreases. Online, PotUpdate sets the countdown text first. Outside a draw, later calls
        /// in this method can overwrite that text in the same frame: during seconds 40 to 60 of
        /// each _timeAlive minute it shows the average ticket amount, and from 30 to 60 it shows
        /// booster expiry, which wins when both apply.
        /// </summary>
        void Update()
        {
            NetworkListener.Instance.CheckConnection();

            if (!NetworkListener.Instance.Connected)
            {
                _timeAlive += Time.deltaTime;
                CountDownLocalText.UpdateKey(TRANSLATE_KEY + kNoConnection);
                return;
            }

            PotUpdate();

            if (!Constants.IS_DRAWING)
            {
                float before = _timeAlive;
                _timeAlive += Time.deltaTime;

                if (!Constants.IS_ANNOUNCEMENT && _timeAlive % 60 > 40)
                {
                    CountDownLocalText.UpdateKeyAndReplaceString(TRANSLATE_KEY + kAvgTicket, new[] { Conversion.AddCommas(Pots.Instance.AvgTicket) });
                }

                if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                {
                    if (Pots.Instance.AllowDraws && Pots.Instance.CurrentPot.PotId != null)
                    {
                        if (_timeCheckForSync > TIME_SYNC_MIN && _timeCheckForSync <= TIME_SYNC_HOUR)
                        {
                            // A multiple of 600 was crossed this frame when the remainder drops.
                            // Example: before 599.98, after 600.01 gives 599.98 > 0.01. Countdown
                            // resyncs therefore happen every ten minutes only while more than 600
                            // and at most 3600 seconds remain.
                            if (before % TIME_SYNC_MIN > _timeAlive % TIME_SYNC_MIN)
                            {
                                NetworkCommunication.Instance.GetCurrentCountDown();
                            }
                        }
                        else if (_timeCheckForSync == TIME_SYNC_MIN)
                        {
                            NetworkCommunication.Instance.GetCurrentCountDown();
                        }

                        // The average ticket amount refreshes on every ten-minute crossing
                        // whatever the remaining time.
                        if (before % TIME_SYNC_MIN > _timeAlive % TIME_SYNC_MIN)
                        {
                            NetworkCommunication.Instance.GetAverageTicketAmt();
                        }
                    }
                    else if (_isShowAnnouncement)
                    {
                        if (_timeCheckForSync > TIME_SYNC_MIN && _timeCheckForSync <= TIME_SYNC_HOUR)
                        {
                            if (before % TIME_SYNC_MIN > _timeAlive % TIME_SYNC_MIN)
                            {
                                NetworkCommunication.Instance.GetCurrentCountDown();
                            }
                        }
                        else if (_timeCheckForSync == TIME_SYNC_MIN)
                        {
                            NetworkCommunication.Instance.GetCurrentCountDown();
                        }
                    }
                }
                
                // The glow marks an active booster, and the booster name is cached in title case
                // for the message.
                if (BoosterManager.Instance.ActiveBooster != null && BoosterManager.Instance.ActiveBooster.Type != BoosterType.NONE)
                {
                    _lastBooster = Conversion.FirstCapLetter(BoosterManager.Instance.GetBoosterName());

                    if (_timeAlive % 60 > 30)
                    {
                        CountDownLocalText.UpdateKeyAndReplaceString(TRANSLATE_KEY + kBoosterExp, new[] { _lastBooster, BoosterManager.Instance.GetActiveBoosterTimeString() });
                    }

                    glow.SetActive(true);
                }
                else
                {
                    glow.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the draw text once; later calls change nothing until ShowDrawMessage clears the
        /// flag.
        /// </summary>
        public void HideMessage()
        {
            if (!_isFinishedDraw)
            {
                _isFinishedDraw = true;
                _isBumping = false;
                _isColorChange = false;
            }
        }

        /// <summary>
        /// Refreshes the name, pot labels and tickets. A name longer than Constants.MAX_NAME_CHAR
        /// becomes the first word plus the initial of the second; for example, "Maria Lopez Garcia"
        /// becomes "Maria L.". A single long word is kept whole. Preview capture modes override the
        /// name with "Guest".
        /// </summary>
        public void UpdateStripPanel()
        {
            if (button == null)
                button = GetComponent<Button>();

            if (PlayerProfile.Name != null)
            {
                string name = PlayerProfile.Name;

                if (name.Length > Constants.MAX_NAME_CHAR)
                {
                    string[] nameSplit = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    if (nameSplit.Length > 1)
                    {
                        name = nameSplit[0] + " " + nameSplit[1].Substring(0, 1).ToUpper() + ".";
                    }
                    else
                    {
                        name = nameSplit[0];
                    }
                }

                nameText.text = name;
            }
            else
            {
                nameText.text = string.Empty;
            }

            if (ExclusiveConstants.CAPTURE_APP_PREVIEW_MODE ||
               ExclusiveConstants.CAPTURE_CROSS_PROMO_MODE)
            {
                nameText.text = "Guest";
            }

            _potAmt = OfflineCache.Instance.CurrentPot.EndSize;
            potSize.text = ("$" + Conversion.AddCommas(_potAmt));

            _charityPotAmt = OfflineCache.Instance.ChairtyPot.EndSize;
            charityPotSize.text = ("$" + Conversion.AddCommas(_charityPotAmt));

            // Tickets are stored encrypted in the profile and decrypted on each read.
            _currentTicketAmt = Encryption.DecryptLong("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.DrawPoints);
            // The first call after reset only displays the count. Later, a gain plays the effect
            // but leaves the label and _lastTicketAmt unchanged here; on the invite-status panel
            // the count updates without animation, and elsewhere it updates with animation.
            if (!_isLoadFirstTime)
            {
                _isLoadFirstTime = true;
                UpdateTicket(false);
            }
            else
            {
                if (_currentTicketAmt > _lastTicketAmt)
                {
                    PlayEffect();
                }
                else if (PanelManager.Instance.type == PANEL.INVITE_STATUS)
                {
                    UpdateTicket(false);
                }
                else
                {
                    UpdateTicket();
                }
            }
        }

        /// <summary>
        /// Polls once per frame until the particle's own GameObject deactivates, then invokes the
        /// optional callback with the given value. PlayEffect passes no callback, so it only waits.
        /// </summary>
        IEnumerator WaitForParticle(AutoActiveParticle particle, Action<bool> callback = null, bool value = false)
        {
            while (particle.gameObject.activeSelf)
            {
                yield return new WaitForEndOfFrame();
            }

            if (callback != null)
            {
                callback(value);
            }
        }

        /// <summary>
        /// Makes the label and _lastTicketAmt match the decrypted count. The effect plays only if a
        /// particle exists and no foreground overlay is visible. The level bar is left alone on the
        /// game-over panel.
        /// </summary>
        public void UpdateTicket(bool isShowAnimation = true)
        {
            _currentTicketAmt = Encryption.DecryptLong("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.DrawPoints);
            ticketSize.text = Conversion.AddCommas(_currentTicketAmt);
            _lastTicketAmt = _currentTicketAmt;

            if (isShowAnimation && _particle != null && !ForegroundManager.Instance.UIOverlayIsVisible())
            {
                PlayEffect();
            }

            if (PanelManager.Instance.type != PANEL.GAMEOVER)
            {
                levelSlider.UpdateLevelBar(isShowAnimation);
            }
        }

        /// <summary>
        /// Initialises the level slider before the first strip update, so the first ticket display
        /// has a slider to drive.
        /// </summary>
        public void InitStripPanel()
        {
            levelSlider.Init();
            UpdateStripPanel();
        }

        /// <summary>
        /// Display-only increment for the label; the real count is not touched, and the next
        /// UpdateTicket replaces the value. Zero amounts and a missing pot id do nothing. An active
        /// booster multiplies the amount unless told to ignore it; for example, 5 with influence 3
        /// adds 15.
        /// </summary>
        public void AddVisualTicketDisplayNoParticle(long amt, bool ignoreBoosters = false)
        {
            if (amt == 0) return;

            // no tickets added if no pot
            if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) return;

            // boosters
            Booster currentBooster = BoosterManager.Instance.ActiveBooster;
            int influence = 1;
            if (currentBooster != null && currentBooster.Type != BoosterType.NONE) influence = currentBooster.Influence;

            if (!ignoreBoosters) amt *= influence;

            // finalize the count up amount and UI
            _lastTicketAmt += amt;
            ticketSize.text = Conversion.AddCommas(_lastTicketAmt);
        }

        /// <summary>
        /// Same increment as AddVisualTicketDisplayNoParticle, followed by the gain effect.
        /// </summary>
        public void AddVisualTicketDisplay(long amt, bool ignoreBoosters = false)
        {
            if (amt == 0) return;

            // No tickets added if no pot
            if (Pots.Instance.CurrentPot.PotId == null ||
                Pots.Instance.CurrentPot.PotId == String.Empty) return;

            // Boosters
            var currentBooster = BoosterManager.Instance.ActiveBooster;
            var influence = 1;
            if (currentBooster != null && currentBooster.Type != BoosterType.NONE) influence = currentBooster.Influence;

            if (!ignoreBoosters) amt *= influence;

            // Finalize the count up amount and UI
            _lastTicketAmt += amt;
            ticketSize.text = Conversion.AddCommas(_lastTicketAmt);

            PlayEffect();
        }

        /// <summary>
        /// Plays the sound, particle and ticket "Open" animation. When that state finishes, the
        /// chain goes to the charity pot (if enabled) and then to the prize pot: ticket, 0.5 s,
        /// charity Open, wait for charity to reach Closed, 0.5 s, pot Open. Does nothing when no
        /// particle was found.
        /// </summary>
        void PlayEffect()
        {
            if (_particle != null)
            {
                AudioManager.Play("Audio/SFX/Shell/Accuracy fx", SoundType.SFX, 0.5f);

                _particle.ToggleParticle(true);
                ticketAnimator.Play("Open");
                TimeManager.Instance.AnimatorDelayed(ticketAnimator, "Open", delegate
                {
                    if (Constants.HAS_CHARITY)
                    {
                        StartCoroutine(WaitForPlayCharityAnimation());
                    }
                    else
                    {
                        StartCoroutine(WaitForPlayAnimation());
                    }
                });

                // StartCoroutine cannot run on an object that is inactive in the hierarchy, hence
                // the check before waiting on the particle.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(WaitForParticle(_particle));
            }
        }

        IEnumerator WaitForPlayCharityAnimation()
        {
            yield return new WaitForSeconds(0.5f);
            charityAnimator.Play("Open");

            StartCoroutine(WaitForClosed(charityAnimator, "Closed"));
        }

        /// <summary>
        /// Waits until the animator is out of transition in the named state and at least 90%
        /// through it. Example: "Closed" at normalizedTime 0.95 outside a transition ends the loop.
        /// The state match is only re-evaluated outside transitions, so it holds its last value
        /// while a transition runs. Then it starts the prize pot step.
        /// </summary>
        IEnumerator WaitForClosed(Animator animator, string animateName)
        {
            bool closedStateReached = false;
            bool isLastFrame = false;

            while (!closedStateReached || !isLastFrame)
            {
                var state = animator.GetCurrentAnimatorStateInfo(0);

                if (!animator.IsInTransition(0))
                {
                    closedStateReached = state.IsName(animateName);
                }

                if (closedStateReached && state.normalizedTime >= 0.9f)
                {
                    isLastFrame = true;
                }

                yield return new WaitForEndOfFrame();
            }

            StartCoroutine(WaitForPlayAnimation());
        }

        IEnumerator WaitForPlayAnimation()
        {
            yield return new WaitForSeconds(0.5f);
            bigtimeAnimator.Play("Open");
        }

        public void UpdateLevelOnly()
        {
            levelSlider.UpdateLevelBar();
        }

        /// <summary>
        /// Enters the tabulating phase once per announcement. It refreshes shared user data when a
        /// shared key is in use, clears drawing and pulse flags, sets IS_ANNOUNCEMENT, pauses a
        /// running game with no panel open, allows one new sync and restarts the announcement
        /// clock. The popup is optional; AnimateCountDown passes false.
        /// </summary>
        public void SetAnouncementTicket(bool showPopup = true)
        {
            if (_isShowAnnouncement == false)
            {
                if (PlatformSharedDataManager.Instance.UsingSharedKey)
                {
                    var currentSharedData = PlatformSharedDataManager.Instance.GetUserWithUserID(NetworkID.UserID);

                    if (currentSharedData != null)
                        currentSharedData.RefreshCurrentUserWithServerDataForDraw();
                }
                
                _isShowAnnouncement = true;

                PlatformDebugConsole.Print("Constants.IS_ANNOUNCEMENT = " + Constants.IS_ANNOUNCEMENT);
                Constants.IS_DRAWING = false;
                _isBumping = false;
                _isColorChange = false;

                CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTabulate);
                Constants.IS_ANNOUNCEMENT = true;
                
                var platformMode = ExclusiveConstants.SINGLE_GAME_PLATFORM;
                if (platformMode)
                {
                    if (PlatformPanelManager.Instance.currentScene == SCENE.GAME && PanelManager.Instance.type == PANEL.NONE)
                    {
                        PlatformPanelManager.Instance.Pause(true);
                    }
                }
                else
                {
                    if (SceneManager.Instance.currentScene == SCENE.GAME && PanelManager.Instance.type == PANEL.NONE)
                    {
                        SceneManager.Instance.Pause(true);
                    }
                }
                
                _isSynceTime = false;
                _oldAnnounceTime = DateTime.UtcNow;

                if (showPopup)
                {
                    ForegroundManager.Instance.OpenTabulatingTicket();
                }
            }
        }

        /// <summary>
        /// Starts a draw only when connected and not already drawing. It shows the given ticket
        /// total and the draw message, sets IS_DRAWING and schedules the first winner request after
        /// 0.5 s.
        /// </summary>
        public void SetDrawTicket(long ticket)
        {
            PlatformDebugConsole.Print("Constants.isDrawing = " + Constants.IS_DRAWING);
            
            if (NetworkListener.Instance.AbleToConnectWithNetwork(false) && !Constants.IS_DRAWING)
            {
                Constants.IS_ANNOUNCEMENT = false;
                _isShowAnnouncement = false;
                _isBumping = true;
                _isColorChange = true;

                _currentTicketAmt = ticket;

                _isSynceTime = false;

                ticketSize.text = Conversion.AddCommas(_currentTicketAmt);
                CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTALNETROIs);
                Constants.IS_DRAWING = true;
                
                StartCoroutine(TryToGetWinner(.5f));
            }
        }

        /// <summary>
        /// Enters the drawing state with the given total like SetDrawTicket, but without a network
        /// check or winner request. It goes straight to the TALNETRO_VORTEX panel, unpausing a
        /// running game first, and it leaves _isShowAnnouncement as it is.
        /// </summary>
        public void SetDragonsDraw(long ticket)
        {
            if (!Constants.IS_DRAWING)
            {
                Constants.IS_ANNOUNCEMENT = false;
                _isBumping = true;
                _isColorChange = true;

                _currentTicketAmt = ticket;

                _isSynceTime = false;

                ticketSize.text = Conversion.AddCommas(_currentTicketAmt);
                CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTALNETROIs);
                Constants.IS_DRAWING = true;

                var platformMode = ExclusiveConstants.SINGLE_GAME_PLATFORM;
                
                if (platformMode)
                {
                    if (PlatformPanelManager.Instance.currentScene == SCENE.GAME)
                    {
                        if (PanelManager.Instance.type == PANEL.NONE)
                        {
                            PlatformPanelManager.Instance.Pause(false);
                        }
                        PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.TALNETRO_VORTEX);
                    }
                    else
                    {
                        PanelManager.Instance.OpenPanel(PANEL.TALNETRO_VORTEX);
                    }
                }
                else
                {
                    if (SceneManager.Instance.currentScene == SCENE.GAME)
                    {
                        if (PanelManager.Instance.type == PANEL.NONE)
                        {
                            SceneManager.Instance.Pause(false);
                        }
                        SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.TALNETRO_VORTEX);
                    }
                    else
                    {
                        PanelManager.Instance.OpenPanel(PANEL.TALNETRO_VORTEX);
                    }
                }
            }
        }

        /// <summary>
        /// Each call counts one attempt. Once the count passes Constants.MAX_TRIES, SetWinner runs
        /// with no list, so the stored winner is "no one" with prize 0. Otherwise it waits and
        /// requests winners, and the answer arrives through OnWinnersRecieved.
        /// </summary>
        IEnumerator TryToGetWinner(float waitTime = 5f)
        {
            _tryCount++;

            if (_tryCount > Constants.MAX_TRIES)
            {
                StopCoroutine(TryToGetWinner());
                SetWinner();
            }
            else
            {
                yield return new WaitForSeconds(waitTime);
                RetryDraw();
            }
        }

        /// <summary>
        /// Requests winners with argument 1. The reply is handled by OnWinnersRecieved or
        /// OnWinnersFailed, which act only while IS_DRAWING is set.
        /// </summary>
        public void RetryDraw()
        {
            NetworkCommunication.Instance.GetWinners(1);
        }

        /// <summary>
        /// Shows a fraction of the current total, truncated to int; for example, 1,000 × 0.25 shows
        /// 250. Stored amounts are unchanged.
        /// </summary>
        public void ReduceTicket(float percent)
        {
            int newTicket = (int)(_currentTicketAmt * percent);
            ticketSize.text = Conversion.AddCommas(newTicket);
        }

        public void ShowDrawMessage()
        {
            _isFinishedDraw = false;
        }

        /// <summary>
        /// Re-bases the clocks and clears the offline credit queue, then stores the winners in
        /// PlayerPrefs for the vortex panel. With several winners, each charity entry goes to the
        /// charity keys and the last non-charity entry to the main keys. With one winner, index 0
        /// is used whatever its type. Without a list, the "no one" defaults are stored.
        /// </summary>
        private void SetWinner(List<Winner> winners = null)
        {
            ResetTime();
            ResetOfflineQueue();

            string winnerFirstName = "no one";
            string winnerLastName = "no one";
            string imageUrl = string.Empty;
            long winnerPrize = 0;

            if (winners != null)
            {
                if (winners.Count > 1)
                {
                    PlayerPrefs.SetInt("BigTimeWinnerCharityEnable", 1);
                    for (int i = 0; i < winners.Count; ++i)
                    {
                        if (winners[i].WinnerType != WinnerType.Charity)
                        {
                            winnerFirstName = winners[i].FirstName;
                            winnerLastName = winners[i].LastName;
                            imageUrl = winners[i].FBImageLocation;
                            winnerPrize = winners[i].Prize;
                        }
                        else
                        {
                            PlayerPrefs.SetString("BigTimeWinnerCharityFirstName", winners[i].FirstName);
                            PlayerPrefs.SetString("BigTimeWinnerCharityLastName", winners[i].LastName);
                            PlayerPrefs.SetString("BigTimeWinnerCharityPrize", winners[i].Prize.ToString());
                            PlayerPrefs.SetString("BigTimeWinnerCharityImageUrl", winners[i].FBImageLocation);
                        }
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("BigTimeWinnerCharityEnable", 0);
                    winnerFirstName = winners[0].FirstName;
                    winnerLastName = winners[0].LastName;
                    imageUrl = winners[0].FBImageLocation;
                    winnerPrize = winners[0].Prize;
                }
            }

            PlayerPrefs.SetString("BigTimeWinnerFirstName", winnerFirstName);
            PlayerPrefs.SetString("BigTimeWinnerLastName", winnerLastName);
            PlayerPrefs.SetString("BigTimeWinnerPrize", winnerPrize.ToString());
            PlayerPrefs.SetString("BigTimeWinnerImageUrl", imageUrl);

            // Resetting here lets the next draw begin counting its attempts from zero.
            _tryCount = 0;
            var platformMode = ExclusiveConstants.SINGLE_GAME_PLATFORM;
            
            if (platformMode)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.GAME)
                {
                    if (PanelManager.Instance.type == PANEL.NONE)
                    {
                        PlatformPanelManager.Instance.Pause(false);
                    }
                    PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.TALNETRO_VORTEX);
                }
                else
                {
                    PanelManager.Instance.OpenPanel(PANEL.TALNETRO_VORTEX);
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.GAME)
                {
                    if (PanelManager.Instance.type == PANEL.NONE)
                    {
                        SceneManager.Instance.Pause(false);
                    }
                    SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.TALNETRO_VORTEX);
                }
                else
                {
                    PanelManager.Instance.OpenPanel(PANEL.TALNETRO_VORTEX);
                }
            }
        }

        /// <summary>
        /// Updates pot labels only when the cached sizes change, then runs one of three modes: draw
        /// countdown, announcement countdown, or drawing in progress.
        /// </summary>
        void PotUpdate()
        {
            if (_potAmt != OfflineCache.Instance.CurrentPot.EndSize)
            {
                _potAmt = OfflineCache.Instance.CurrentPot.EndSize;
                potSize.text = ("$" + Conversion.AddCommas(_potAmt));
            }

            if (_charityPotAmt != OfflineCache.Instance.ChairtyPot.EndSize)
            {
                _charityPotAmt = OfflineCache.Instance.ChairtyPot.EndSize;
                charityPotSize.text = ("$" + Conversion.AddCommas(_charityPotAmt));
            }

            bool noPot = false;

            if (!Constants.IS_DRAWING && !Constants.IS_ANNOUNCEMENT)
            {
                // Only whole seconds are removed, and _oldTime moves by the same amount so the
                // remainder carries over. Example: 2.7 s elapsed subtracts 2 and keeps 0.7 s for
                // the next frame.
                var newSpan = DateTime.UtcNow - _oldTime;
                if (newSpan.TotalSeconds >= 1)
                {
                    Constants.TIME_TO_DRAW.timeLeftInSeconds -= Mathf.FloorToInt((float)newSpan.TotalSeconds);
                    _oldTime = _oldTime.AddSeconds(Mathf.FloorToInt((float)newSpan.TotalSeconds));
                }

                _timeCheckForSync = Constants.TIME_TO_DRAW.timeLeftInSeconds;

                TimeSpan time = TimeSpan.FromSeconds(Constants.TIME_TO_DRAW.timeLeftInSeconds);

                // No draw is shown when there is no pot id, an empty pot with no end time, or a
                // negative remaining time.
                if (Pots.Instance.CurrentPot.PotId == null ||
                    Pots.Instance.CurrentPot.PotId == string.Empty ||
                    (Pots.Instance.CurrentPot.EndSize == 0 && Pots.Instance.CurrentPot.EndTime == DateTime.MinValue) ||
                    Constants.TIME_TO_DRAW.timeLeftInSeconds < 0 ||
                    time.Days < 0 || time.Hours < 0 || time.Minutes < 0 || time.Seconds < 0)
                {
                    noPot = true;
                }

                string timeString = string.Empty;
                // Under two days the string shows "01d " when one day remains, then hours and
                // minutes, with seconds only inside the last day. Example: 1 d 3 h 5 m gives "01d
                // 03h 05m "; 4 m 7 s gives "00h 04m 07s".
                if (time.Days < 2)
                {
                    timeString = string.Empty;

                    if (time.Days > 0)
                    {
                        timeString += "01d ";
                    }

                    if (time.Hours > 9)
                    {
                        timeString += time.Hours + "h ";
                    }
                    else
                    {
                        if (time.Hours > 0)
                        {
                            timeString += "0" + time.Hours + "h ";
                        }
                        else
                        {
                            timeString += "00h ";
                        }
                    }

                    if (time.Minutes > 9)
                    {
                        timeString += time.Minutes + "m ";
                    }
                    else
                    {
                        if (time.Minutes > 0)
                        {
                            timeString += "0" + time.Minutes + "m ";
                        }
                        else
                        {
                            timeString += "00m ";
                        }
                    }

                    if (time.Days == 0)
                    {
                        // At exactly 20 seconds left, it marks the announcement trigger and asks
                        // the server for the countdown once, with one-shot handlers attached just
                        // before the request.
                        if (!noPot && time.Hours == 0 && time.Minutes == 0 && time.Seconds == 20)
                        {
                            if (time.Seconds > 0 && _isSynceTime == false)
                            {
                                _isSynceTime = true;

                                if (PlayerPrefs.GetInt("BigTimeAnnoucementTrigger", 0) == 0)
                                    PlayerPrefs.SetInt("BigTimeAnnoucementTrigger", 1);

                                NetworkCommunication.OnCountDownSucceed += OnCountDownSucceed;
                                NetworkCommunication.OnCountDownFailed += OnCountDownFailed;
                                NetworkCommunication.Instance.GetCurrentCountDown();
                            }
                        }

                        if (time.Seconds > 9)
                        {
                            timeString += time.Seconds + "s";
                        }
                        else
                        {
                            if (time.Seconds > 0)
                            {
                                timeString += "0" + time.Seconds + "s";
                            }
                            else
                            {
                                if (!noPot)
                                {
                                    // At zero with a live pot and a connection, it asks for the
                                    // countdown once and returns before AnimateCountDown, leaving
                                    // the previous text for this frame. OnCountDownSucceed then
                                    // decides whether the announcement begins.
                                    if (time.Hours == 0 &&
                                        time.Minutes == 0 &&
                                        time.Seconds == 0 &&
                                        NetworkListener.Instance.AbleToConnectWithNetwork(false) &&
                                        _isSynceTime == false)
                                    {
                                        _isSynceTime = true;
                                        _isBumping = false;
                                        _isColorChange = false;
                                        _isShowAnnouncement = false;

                                        if (PlayerPrefs.GetInt("BigTimeAnnoucementTrigger", 0) == 0)
                                            PlayerPrefs.SetInt("BigTimeAnnoucementTrigger", 1);

                                        NetworkCommunication.OnCountDownSucceed += OnCountDownSucceed;
                                        NetworkCommunication.OnCountDownFailed += OnCountDownFailed;
                                        NetworkCommunication.Instance.GetCurrentCountDown();

                                        return;
                                    }
                                }

                                timeString += "00s";
                            }
                        }

                        // The pulse and colour warnings apply only in the final hour; for example,
                        // 0 h 8 m pulses without the colour change.
                        if (time.Hours == 0)
                        {
                            CheckingTime(time, 10, 5);
                        }
                        else
                        {
                            _isBumping = false;
                            _isColorChange = false;
                        }

                    }
                    else
                    {
                        _isBumping = false;
                        _isColorChange = false;
                    }

                }
                else
                {
                    _isBumping = false;
                    _isColorChange = false;

                    // Two or more days use days, hours and minutes without seconds; for example,
                    // 12 d 4 h gives "12d 04h 00m ".
                    timeString = string.Empty;

                    if (time.Days > 9)
                    {
                        timeString += time.Days + "d ";
                    }
                    else
                    {
                        timeString += "0" + time.Days + "d ";
                    }

                    if (time.Hours > 9)
                    {
                        timeString += time.Hours + "h ";
                    }
                    else
                    {
                        if (time.Hours > 0)
                        {
                            timeString += "0" + time.Hours + "h ";
                        }
                        else
                        {
                            timeString += "00h ";
                        }
                    }

                    if (time.Minutes > 9)
                    {
                        timeString += time.Minutes + "m ";
                    }
                    else
                    {
                        if (time.Minutes > 0)
                        {
                            timeString += "0" + time.Minutes + "m ";
                        }
                        else
                        {
                            timeString += "00m ";
                        }
                    }
                }

                AnimateCountDown(noPot, timeString);
            }
            else if (Constants.IS_ANNOUNCEMENT)
            {
                // The draw clock is kept current so that leaving the announcement does not
                // subtract its duration from the draw timer. The pulse and colour flags are turned
                // on here, and CheckingTime below may switch them off.
                _oldTime = DateTime.UtcNow;
                _isBumping = true;
                _isColorChange = true;

                // Once announcement time is negative, it shows the tabulating text and requests
                // the countdown once, skipping the rest of this frame.
                if (Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement < 0)
                {
                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTabulate);
                    _oldAnnounceTime = DateTime.UtcNow;

                    if (_isSynceTime == false)
                    {
                        _isSynceTime = true;
                        NetworkCommunication.Instance.GetCurrentCountDown();
                        return;
                    }
                }

                var newSpan = DateTime.UtcNow - _oldAnnounceTime;
                if (newSpan.TotalSeconds >= 1)
                {
                    Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement -= Mathf.FloorToInt((float)newSpan.TotalSeconds);
                    _oldAnnounceTime = _oldAnnounceTime.AddSeconds(Mathf.FloorToInt((float)newSpan.TotalSeconds));
                }

                _timeCheckForSync = Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement;

                TimeSpan time = TimeSpan.FromSeconds(Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement);

                string timeString = string.Empty;

                // Between 1 and 20 seconds before the announcement ends, it sends one countdown
                // sync.
                if (!noPot && time.Hours == 0 && time.Minutes == 0 && time.Seconds <= 20 && time.Seconds > 0 && _isSynceTime == false)
                {
                    _isSynceTime = true;
                    NetworkCommunication.Instance.GetCurrentCountDown();
                }

                // Only minutes and seconds are shown; for example, 75 s gives "01m 15s". A
                // negative value such as -5 s also produces "00m 00s", because the seconds fall
                // through to the "00s" case.
                if (time.Minutes > 9)
                {
                    timeString += time.Minutes + "m ";
                }
                else
                {
                    if (time.Minutes > 0)
                    {
                        timeString += "0" + time.Minutes + "m ";
                    }
                    else
                    {
                        timeString += "00m ";
                    }
                }
                if (time.Seconds > 9)
                {
                    timeString += time.Seconds + "s";
                }
                else
                {
                    if (time.Seconds > 0)
                    {
                        timeString += "0" + time.Seconds + "s";
                    }
                    else
                    {
                        // At exactly zero, if connected and the daily view has not been seen, the
                        // draw starts with the decrypted last draw credit and the frame ends.
                        // Otherwise no seconds part is appended.
                        if (!noPot && time.Hours == 0 && time.Minutes == 0 && time.Seconds == 0)
                        {
                            if (NetworkListener.Instance.AbleToConnectWithNetwork(false) && !PlayerProfile.IsDailyViewed)
                            {
                                long ticket = Encryption.DecryptLong("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.LastDrawCredit);
                                SetDrawTicket(ticket);
                                return;
                            }
                        }
                        else
                        {
                            timeString += "00s";
                        }
                    }
                }

                CheckingTime(time, 10, 5);
                AnimateCountDown(noPot, timeString);
            }
            else
            {
                // While drawing, the draw clock is held at now and AnimateCountDown gets an empty
                // string, which selects the draw message.
                _oldTime = DateTime.UtcNow;
                AnimateCountDown(false);
            }
        }

        /// <summary>
        /// Works on the minutes and seconds fields only. Example with 10 and 5: 12 m gives neither
        /// flag; exactly 10:00 gives pulse only; 7:30 gives pulse only; exactly 5:00 and anything
        /// below give both.
        /// </summary>
        void CheckingTime(TimeSpan timeSpan, int minBump, int minColor)
        {
            // check for bumping
            if (timeSpan.Minutes < minBump)
            {
                _isBumping = true;

                // check for color
                if (timeSpan.Minutes == minColor && timeSpan.Seconds == 0)
                {
                    _isColorChange = true;
                }
                else
                {
                    _isColorChange = timeSpan.Minutes < minColor ? true : false;
                }
            }
            else
            {
                _isColorChange = false;

                if (timeSpan.Minutes == minBump && timeSpan.Seconds == 0)
                {
                    _isBumping = true;
                }
                else
                {
                    _isBumping = false;
                }
            }
        }

        /// <summary>
        /// Checks in priority order: no player name shows the loading text, a finished draw blanks
        /// the text, a no-draw state is handled next, and otherwise the countdown is shown. Each
        /// branch resets or starts the pulse animation and colour to match.
        /// </summary>
        void AnimateCountDown(bool isNoDraw, string timeString = "")
        {
            if (PlayerProfile.Name == null || PlayerProfile.Name == string.Empty)
            {
                // Loading
                if (drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                {
                    drawTextAnimator.Play("Idle");
                }

                if (drawText.color != Color.white)
                {
                    drawText.color = Color.white;
                }

                CountDownLocalText.UpdateKey(TRANSLATE_KEY + kLoad);
            }
            else if (_isFinishedDraw)
            {
                // Finished Drawing
                if (drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                {
                    drawTextAnimator.Play("Idle");
                }

                if (drawText.color != Color.white)
                {
                    drawText.color = Color.white;
                }

                drawText.text = string.Empty;
            }
            else if (isNoDraw)
            {
                // No Draw
                if (Constants.IS_POT_LOADED)
                {
                    if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
                    {
                        if (PlayerPrefs.GetInt("BigTimeAnnoucementTrigger", 0) == 0)
                        {
                            if (drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                            {
                                drawTextAnimator.Play("Idle");
                            }

                            if (drawText.color != Color.white)
                            {
                                drawText.color = Color.white;
                            }

                            CountDownLocalText.UpdateKey(TRANSLATE_KEY + kNoDraw);
                        }
                        else
                        {
                            if (_isShowAnnouncement == true)
                            {
                                if (!drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                                {
                                    drawTextAnimator.Play("Playing");
                                }

                                if (drawText.color != textColor)
                                {
                                    drawText.color = textColor;
                                }

                                CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTabulate);
                                _oldAnnounceTime = DateTime.UtcNow;
                            }
                            else
                            {
                                PlayerPrefs.DeleteKey("BigTimeAnnoucementTrigger");
                                SetAnouncementTicket();
                            }
                        }
                    }
                    else
                    {
                        if (_isShowAnnouncement == true)
                        {
                            if (!drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                            {
                                drawTextAnimator.Play("Playing");
                            }

                            if (drawText.color != textColor)
                            {
                                drawText.color = textColor;
                            }

                            CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTabulate);
                            _oldAnnounceTime = DateTime.UtcNow;
                        }
                        else
                        {
                            PlayerPrefs.DeleteKey("BigTimeAnnoucementTrigger");
                            SetAnouncementTicket();
                        }
                    }
                }
                else
                {
                    // Load
                    if (drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                    {
                        drawTextAnimator.Play("Idle");
                    }

                    if (drawText.color != Color.white)
                    {
                        drawText.color = Color.white;
                    }

                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kLoad);
                }
            }
            else
            {
                // Countdown is begin animate
                if (_isBumping)
                {
                    if (!drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                    {
                        drawTextAnimator.Play("Playing");
                    }
                }
                else
                {
                    if (drawTextAnimator.GetCurrentAnimatorStateInfo(0).IsName("Playing"))
                    {
                        drawTextAnimator.Play("Idle");
                    }
                }

                // color change
                if (_isColorChange)
                {
                    if (drawText.color != textColor)
                    {
                        drawText.color = textColor;
                    }
                }
                else
                {
                    if (drawText.color != Color.white)
                    {
                        drawText.color = Color.white;
                    }
                }

                // An empty string comes from the drawing mode. It shows the draw message and, when
                // connected, starts a draw if the draw time remains, a pot is named and the
                // announcement time has gone negative. When offline it shows "NoInternet" and
                // clears the queued offline credits.
                if (timeString == string.Empty)
                {
                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTALNETROIs);

                    if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                    {
                        if (Constants.TIME_TO_DRAW.timeLeftInSeconds > 0
                            && Constants.TIME_TO_DRAW.potName != string.Empty
                            && Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement < 0
                            && Constants.IS_DRAWING == false)
                        {

                            long ticket = Encryption.DecryptLong("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.LastDrawCredit);
                            SetDrawTicket(ticket);
                        }
                    }
                    else
                    {
                        CountDownLocalText.UpdateKey(TRANSLATE_KEY + kNoInternet);

                        ResetOfflineQueue();
                    }
                }
                else
                {
                    if (Constants.IS_ANNOUNCEMENT)
                    {
                        // _timeAnnounce only advances while the announcement text is being rotated
                        // here.
                        _timeAnnounce += Time.deltaTime;

                        if (_isShowAnnouncement == false)
                        {
                            CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTabulate);
                            SetAnouncementTicket(false);
                        }
                        else
                        {
                            // "00m 00s" appears once announcement time is negative or exactly
                            // zero, which is when the draw can start or, offline, when the queued
                            // credits are dropped.
                            if (timeString == "00m 00s")
                            {
                                if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                                {
                                    if (Constants.TIME_TO_DRAW.timeLeftInSeconds > 0
                                        && Constants.TIME_TO_DRAW.potName != string.Empty
                                        && Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement < 0
                                        && Constants.IS_DRAWING == false)
                                    {

                                        long ticket = Encryption.DecryptLong("ENCRYPTION_PASSWORD_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", PlayerProfile.LastDrawCredit);
                                        SetDrawTicket(ticket);
                                        return;
                                    }
                                }
                                else
                                {
                                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kNoInternet);

                                    ResetOfflineQueue();

                                    return;
                                }
                            }

                            // Message 1 stays up for 5 s and every other message for 2.5 s.
                            if (_announceCount == 1)
                            {
                                Annoucement(5, 3);
                            }
                            else
                            {
                                Annoucement(2.5f, 3);
                            }

                            // Cycle: tabulating, the TALNETRO message with the time inserted, then
                            // the two all-ticket messages.
                            switch (_announceCount)
                            {
                                case 0:
                                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kTabulate);
                                    break;
                                case 1:
                                    CountDownLocalText.UpdateKeyAndReplaceString(TRANSLATE_KEY + kTALNETRO, new[] { timeString });
                                    break;
                                case 2:
                                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kAllTicket);
                                    break;
                                case 3:
                                    CountDownLocalText.UpdateKey(TRANSLATE_KEY + kAllTicket2);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Normal draw countdown message with the formatted time inserted.
                        CountDownLocalText.UpdateKeyAndReplaceString(TRANSLATE_KEY + kCountDown, new[] { timeString });
                    }
                }
            }
        }

        /// <summary>
        /// A null queue is saved as null, and a non-empty queue is cleared, set to null and saved.
        /// An existing but empty queue is left untouched and not saved.
        /// </summary>
        private void ResetOfflineQueue()
        {
            if (OfflineCache.Instance.Data.QueueCredits == null)
            {
                OfflineCache.Instance.Data.QueueCredits = null;
                OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
            }
            else if (OfflineCache.Instance.Data.QueueCredits.Count > 0)
            {
                OfflineCache.Instance.Data.QueueCredits.Clear();
                OfflineCache.Instance.Data.QueueCredits = null;
                OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
            }
        }

        /// <summary>
        /// When _timeAnnounce modulo 60 reaches the threshold, the message index advances and the
        /// timer restarts. The index wraps to 0 after passing maxText, giving the cycle 0, 1, 2, 3.
        /// Example: a full cycle lasts 2.5 + 5 + 2.5 + 2.5 = 12.5 s.
        /// </summary>
        void Annoucement(float checkingTime, float maxText)
        {
            float value = _timeAnnounce % 60;

            if (value >= checkingTime)
            {
                _announceCount++;

                if (_announceCount > maxText)
                {
                    _announceCount = 0;
                }

                _timeAnnounce = 0;
            }
        }
    }
}
