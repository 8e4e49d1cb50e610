/*
 * Runs the game-selection panel. In Awake it shows or hides the platform buttons according to
 * MiniGameProperties and Constants flags, and in single-game builds it loads a deemphasized button
 * strip and a tutorial button from Resources. Each enable counts views in PlayerPrefs and
 * subscribes to the charity-update and daily-bonus events, which OnDisable unsubscribes; from the
 * second view on it asks for permissions and may show a premium survey. When the panel is ready it
 * may show a review or invite prompt, waits out first-play loading, then runs the first-time
 * tutorial chain or waits for the strip panel before requesting the daily bonus. Click handlers
 * check the app version and popup state before handing off to another panel.
 */
using LanlaTix;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Analytics;

namespace TALNETRO
{
    /// <summary>
    /// Overrides the Panel hooks for setup, open/close visuals, readiness and button wiring; Init,
    /// Open, Close, OnPanelReady and AddListeners each call the base version first.
    /// </summary>
    public class GameSelection : Panel
    {
        private const string MOVE_IN_TOP = "MovePlanetInTop";
        private const string MOVE_IN = "MovePlanetIn";
        private const string MOVE_IN_BOTTOM = "MovePlanetInBottom";
        private const string MOVE_IN_BOTTOM2 = "MovePlanetInBottom2";
        private const string MOVE_OUT_TOP = "MovePlanetOutTop";
        private const string MOVE_OUT = "MovePlanetOut";
        private const string MOVE_OUT_BOTTOM = "MovePlanetOutBottom";
        private const string MOVE_OUT_BOTTOM2 = "MovePlanetOutBottom2";

        /// <summary>
        /// This key and the salt value below go, as a pair, into every Encryption call here, both
        /// to decrypt the player's level and to encrypt or decrypt the stored survey flag.
        /// </summary>
        private const string ENCRYPTION_PREFIX = Constants.ENCRYPTION_PASSWORD_KEY;
        private const string ENCRYPTION_SUFFIX = Constants.ENCRYPTION_SALT_VALUE;

        /// <summary>
        /// Faded in and set rotating on Open and faded out by HideIcons; UpdateChallenge is called
        /// on it after daily-bonus results and at the end of the tutorial. It may be unassigned,
        /// and each use checks for null.
        /// </summary>
        public SpriteFade GameIcons;
        public SpriteFade SlotIcons;
        /// <summary>
        /// Blurred over 0.5 on Close and unblurred over 0.5 on Open, so the icons behind another
        /// panel appear softened.
        /// </summary>
        public BlurOptimizedCamera GameSlotIconCamera;
        public Button freeButton;
        public Button settingsButton;
        public Button talnetroButton;
        public Button charityButton;
        public Button bankButton;
        public Button walletButton;
        /// <summary>
        /// Shown exactly when the player is not marked as charity; OnEnable also reads its active
        /// state to spot a mismatch with the profile.
        /// </summary>
        public Image exclamation;

        /// <summary>
        /// Last PlayerProfile.IsCharity value applied to the exclamation; OnEnable compares it with
        /// the profile to catch changes made while the panel was disabled.
        /// </summary>
        private bool _isCharity;

        /// <summary>
        /// Created in Awake only for single-game builds with deemphasized UI and no existing
        /// DeemphasizedUI child; otherwise it stays null and all deemphasized handling is skipped.
        /// </summary>
        private GameObject _deemphasizedButtonHolder;
        /// <summary>
        /// These five buttons are found by child name under the deemphasized holder and stay null
        /// when a child is missing, so every use checks them first.
        /// </summary>
        private Button _freeStuffButton;
        private Button _accountButton;
        private Button _winnersButton;
        private Button _bankButton;
        private Button _walletButton;

        private void Awake()
        {
            // Either flag hides all six platform buttons; a hidden button's listeners stay
            // attached but cannot be clicked.
            if (MiniGameProperties.Instance.HidePlatformVisually() || MiniGameProperties.Instance.DeemphasizedUI())
			{
                freeButton.gameObject.SetActive(false);
                settingsButton.gameObject.SetActive(false);
                talnetroButton.gameObject.SetActive(false);
                charityButton.gameObject.SetActive(false);
                bankButton.gameObject.SetActive(false);
                walletButton.gameObject.SetActive(false);
            }

            // The wallet can be disabled on its own even when the other buttons stay visible.
            if (MiniGameProperties.Instance.DisableWallet())
			{
                walletButton.gameObject.SetActive(false);
            }

            // Resets the view counter so that the first OnEnable after Awake raises it to 1 and
            // only later enables count as repeat views.
            PlayerPrefs.SetInt("gsvc", 0);

            // This runs after the hiding step above, so the charity button's visibility ends up
            // decided solely by HAS_CHARITY.
            if (Constants.HAS_CHARITY)
            {
                charityButton.gameObject.SetActive(true);
            }
            else
            {
                charityButton.gameObject.SetActive(false);
            }

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
			{
                if (MiniGameProperties.Instance.DeemphasizedUI())
				{
                    DeemphasizedUI deemphasizedUI = GetComponentInChildren<DeemphasizedUI>();

                    // GetComponentInChildren also checks this object, so the prefab is added only
                    // when no DeemphasizedUI exists anywhere under the panel.
                    if (deemphasizedUI == null)
					{
                        var prefab = Resources.Load<GameObject>("TALNETRO/UI/DeemphasizedGameSelectionButtons");
                        this._deemphasizedButtonHolder = GameObject.Instantiate(prefab, base.transform);
                    }

                    // Forces unit scale before activating the strip and laying out its buttons;
                    // OrganizeDeempahsizedButtons reads the holder's children, so it must run
                    // after instantiation.
                    if (this._deemphasizedButtonHolder != null)
					{
                        var holderTransform = this._deemphasizedButtonHolder.transform;
                        holderTransform.localScale = Vector3.one;
                        this._deemphasizedButtonHolder.SetActive(true);
                        this.OrganizeDeempahsizedButtons();
                    }
                }

                // Only one tutorial button is ever created: an existing one under the panel
                // prevents a new instance.
                TutorialButton tutorialButton = GetComponentInChildren<TutorialButton>();

                if (tutorialButton == null)
                {
                    var prefab = Resources.Load<GameObject>("TALNETRO/UI/TutorialBtn");
                    GameObject result = GameObject.Instantiate(prefab);

                    if (result != null)
                    {
                        // Inside the deemphasized strip the button sits at height 105; otherwise
                        // it is parented to the panel at height 125. Both positions are set after
                        // SetParent, so they are relative to the new parent.
                        if (MiniGameProperties.Instance.DeemphasizedUI() && this._deemphasizedButtonHolder != null)
						{
                            result.transform.SetParent(this._deemphasizedButtonHolder.transform);
                            var tutorialRect = result.GetComponent<RectTransform>();
                            tutorialRect.anchoredPosition3D = new Vector3(145, 105f, 90f);
                        }
                        else
						{
                            result.transform.SetParent(base.transform);
                            var tutorialRect = result.GetComponent<RectTransform>();
                            tutorialRect.anchoredPosition3D = new Vector3(145, 125f, 90f);
                        }
                    }

                }
            }
        }

        private void OnEnable()
        {
            // Example: Awake stores 0, the first enable raises it to 1 and skips the prompts
            // below, and the second enable raises it to 2 and shows them.
            int viewCount = PlayerPrefs.GetInt("gsvc", 0);
            viewCount++;
            PlayerPrefs.SetInt("gsvc", viewCount);

            this.OnEnabled();

            if (!Constants.LAST_WORLD)
            {
                Constants.LAST_WORLD = true;
            }

            // Paired with the matching removal in OnDisable; removing a new delegate works because
            // delegates compare equal by target and method.
            StripPanel.onUpdateCharityButton += new StripPanel.OnUpdateCharityButton(this.OnUpdateCharityButton);

            // Refreshes the exclamation if the profile's charity state changed while the panel was
            // disabled, or, on the first profile update, if the exclamation is visible for a
            // charity player or hidden for a non-charity one.
            if (this._isCharity != PlayerProfile.IsCharity)
            {
                this.OnUpdateCharityButton();
            }
            else if (StripPanel.firstUpdateProfile && this.exclamation.gameObject.activeSelf == PlayerProfile.IsCharity)
            {
                this.OnUpdateCharityButton();
            }

            NetworkCommunication.OnDaily += new Action<string>(this.OnDaily);

            // Permission prompts and the premium survey begin only from the second enable after
            // Awake.
            if (viewCount > 1)
            {
                PermissionsManager.Instance.ShowReadAndWritePermissions();
                PermissionsManager.Instance.ShowLocationPermission();

                ShowPremiumNoAdQuestion();
            }
        }

        private void OnDisable()
        {
            this.OnDisabled();
            StripPanel.onUpdateCharityButton -= new StripPanel.OnUpdateCharityButton(this.OnUpdateCharityButton);
            // Also detaches the charity handler in case a GetCharity request from ClickCharity is
            // still pending, so a later reply does not reach a disabled panel.
            NetworkCommunication.OnCharityDone -= new Action(this.OnCharityDone);
            NetworkCommunication.OnDaily -= new Action<string>(this.OnDaily);
        }

        /// <summary>
        /// Handles the daily-bonus reply requested in WaitForStripBar: an empty string means
        /// failure, "DAILY_USED" means it was already claimed, and anything else is parsed as
        /// DailyInfo JSON. Both of the first two clear DAILY_INFO and refresh the challenge icons.
        /// </summary>
        private void OnDaily(string data)
        {
            // The loader shown before the request is hidden first, whatever the reply.
            ForegroundManager.Instance.HideLoader();

            // When the platform is hidden, the reply is discarded so that the failure path runs
            // and no daily scene opens.
            if (MiniGameProperties.Instance.HidePlatformVisually())
			{
                data = string.Empty;
            }

            if (data == string.Empty)
            {
                Debug.Log("FAILED");

                Constants.DAILY_INFO = null;
                if (this.GameIcons != null)
                {
                    this.GameIcons.UpdateChallenge();
                }
            }
            else if (data == "DAILY_USED")
            {
                Debug.Log("ALREADY USED");
                PlayerProfile.IsDailyViewed = true;
                Constants.DAILY_INFO = null;
                if (this.GameIcons != null)
                {
                    this.GameIcons.UpdateChallenge();
                }
            }
            else
            {
                // With a shared key, the dialog is suppressed if the shared record for this user
                // already received today's daily bonus; if no record is found, the dialog still
                // shows.
                bool showDialog = true;

                if (PlatformSharedDataManager.Instance.UsingSharedKey)
                {
                    SharedAppData user = PlatformSharedDataManager.Instance.GetUserWithUserID(NetworkID.UserID);

                    if (user != null)
                    {
                        showDialog = !user.ReceivedDailyToday();
                    }
                }

                if (showDialog == true)
				{
                    PlatformDebugConsole.Print("Daily Bonus");
                    // Marking the daily as viewed stops WaitForStripBar from requesting the bonus
                    // again on later visits.
                    PlayerProfile.IsDailyViewed = true;

                    //DAIL INFO
                    Constants.DAILY_INFO = JsonConvert.DeserializeObject<DailyInfo>(data);

                    PlatformDebugConsole.Print($"Constants.DAILY_INFO.multiplier = {Constants.DAILY_INFO.Value.multiplier}");


                    PlayerPrefs.SetInt("BigTimeDailyBonusMultiply", Constants.DAILY_INFO.Value.multiplier);

                    // Single-game builds route the scene change through PlatformPanelManager and
                    // other builds through the project's SceneManager.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
                    {
                        PlatformPanelManager.Instance.SwitchScene(SCENE.DAILY);
                    }
                    else
                    {
                        SceneManager.Instance.SwitchScene(SCENE.DAILY);
                    }
                }
            }
        }

        private void OnUpdateCharityButton()
        {
            // Stores the value it applied so that OnEnable can detect later changes.
            this._isCharity = PlayerProfile.IsCharity;
            this.exclamation.gameObject.SetActive(!PlayerProfile.IsCharity);
        }

        private void ContinueInUserInfo(string data)
        {
            ForegroundManager.Instance.stripPanel.ShowReferralTicket(PlayerProfile.userRefInfo);
        }

        /// <summary>
        /// Sets the panel type and the strip and fade flags, then starts the transition setup.
        /// </summary>
        public override void Init()
        {
            base.Init();

            this._panelType = PANEL.GAME_SELECTION;
            this._isShowStripPanel = true;
            this._isFadeInPanel = true;
            this.InitiliazeTransition();
        }

        /// <summary>
        /// Restores what Close undid: icons fade in and resume rotation, slot icons fade in, and
        /// the camera unblurs.
        /// </summary>
        public override void Open(bool openingFromQueue = false)
        {
            base.Open(openingFromQueue);

            ActivateIcons();
            if (SlotIcons != null)
			{
                SlotIcons.FadeIn();
            }
            UnBlurIcons();
        }

        /// <summary>
        /// Stops icon rotation and blurs the icon camera; the icons are not faded out here, because
        /// HideIcons does that separately.
        /// </summary>
        public override void Close(bool openingSlidingChild = false)
        {
            base.Close(openingSlidingChild);

            DeactivateIcons();
            BlurIcons();
        }

        public void HideIcons()
        {
            if (this.GameIcons != null)
            {
                this.GameIcons.FadeOut();
            }

            if (this.SlotIcons != null)
            {
                this.SlotIcons.FadeOut();
            }
        }

        public void BlurIcons()
        {
            if (this.GameSlotIconCamera != null)
            {
                this.GameSlotIconCamera.Blur(0.5f);
            }
        }

        public void UnBlurIcons()
        {
            if (this.GameSlotIconCamera != null)
            {
                this.GameSlotIconCamera.UnBlur(0.5f);
            }
        }

        public void DeactivateIcons()
        {
            // The IconRotation lookup runs twice, once for the null check and once for the
            // assignment.
            if (this.GameIcons != null && this.GameIcons.GetComponentInChildren<IconRotation>() != null)
            {
                this.GameIcons.GetComponentInChildren<IconRotation>().IsActive = false;
            }
        }

        public void ActivateIcons()
        {
            if (this.GameIcons != null)
            {
                this.GameIcons.FadeIn();

                if (this.GameIcons.GetComponentInChildren<IconRotation>() != null)
                {
                    this.GameIcons.GetComponentInChildren<IconRotation>().IsActive = true;
                }
            }
        }

        /// <summary>
        /// A review prompt takes priority: the invite prompt is checked only when a player name
        /// exists and no review prompt was shown.
        /// </summary>
        public override void OnPanelReady()
        {
            base.OnPanelReady();

            if (PlayerProfile.Name != null)
            {
                if (!this.CheckLevelRate())
                {
                    this.CheckInviteFriend();
                }
            }

            // On first play the loader stays up while WaitForUserGet polls; otherwise the tutorial
            // check runs at once.
            if (Constants.IS_FIRST_PLAY)
            {
                ForegroundManager.Instance.ShowLoader(true, false);
                StartCoroutine(this.WaitForUserGet());
            }
            else
            {
                CheckFirstTutorial();
            }

            // The deemphasized manager is asked to show its activation buttons each time the panel
            // becomes ready.
            if (MiniGameProperties.Instance.DeemphasizedUI())
			{
                DeemphasizedUIManager.Instance.ShowAnyActivateButtons();
            }
        }

        /// <summary>
        /// Polls once per frame until IS_FIRST_PLAY is cleared elsewhere and loading has finished;
        /// if the flag is never cleared, the tutorial check never runs.
        /// </summary>
        private IEnumerator WaitForUserGet()
        {
            while (Constants.IS_FIRST_PLAY || ForegroundManager.Instance.isLoading)
            {
                yield return new WaitForEndOfFrame();
            }

            CheckFirstTutorial();
        }

        private void CheckFirstTutorial()
		{
            // A disabled platform tutorial clears the first-time flag, so the code below takes the
            // strip-bar path instead.
            if (MiniGameProperties.Instance.PlatformTutorialDisabled())
			{
                Constants.IS_FIRST_TIME_TUTORIAL = false;
            }


            // Each tutorial step opens the next from its completion callback. With charity the
            // order is CHARITY, CHARITY_BTN, BANK_BTN with a 40-unit upward offset, then
            // WINRS_BTN. The last step clears the flag, saves it to PlayerPrefs so it survives
            // restarts, cleans up the particle effect, refreshes challenges and hides the loader.
            if (Constants.IS_FIRST_TIME_TUTORIAL)
            {
                if (Constants.HAS_CHARITY)
                {
                    Vector3 _bankButtonOffset = new Vector3(0f, 40f, 0f);

                    ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.CHARITY, ROBOT_POS.BOTTOM_LEFT, delegate
                    {
                        ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.CHARITY_BTN, ROBOT_POS.BOTTOM_LEFT, delegate
                        {
                            ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.BANK_BTN, ROBOT_POS.BOTTOM_LEFT, delegate
                            {
                                ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.WINRS_BTN, ROBOT_POS.BOTTOM_LEFT, delegate
                                {
                                    Constants.IS_FIRST_TIME_TUTORIAL = false;
                                    PlayerPrefs.SetInt("BigTimeFirstTimeTutorial", 1);
                                    ForegroundManager.Instance.CleanupFirstTutorialParticle();

                                    if (this.GameIcons != null)
                                    {
                                        this.GameIcons.UpdateChallenge();
                                    }

                                    ForegroundManager.Instance.HideLoader();
                                }, default(Vector3));
                            }, _bankButtonOffset);
                        }, default(Vector3));
                    }, default(Vector3));
                }
                else
                {
                    // Without charity the chain starts at the bank step and finishes with the same
                    // cleanup as above.
                    Vector3 _bankButtonOffset = new Vector3(0f, 40f, 0f);
                    ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.BANK_BTN, ROBOT_POS.BOTTOM_LEFT, delegate
                    {
                        ForegroundManager.Instance.OpenFirstTutorial(TUTORIAL_MASK.WINRS_BTN, ROBOT_POS.BOTTOM_LEFT, delegate
                        {
                            Constants.IS_FIRST_TIME_TUTORIAL = false;
                            PlayerPrefs.SetInt("BigTimeFirstTimeTutorial", 1);
                            ForegroundManager.Instance.CleanupFirstTutorialParticle();

                            if (this.GameIcons != null)
                            {
                                this.GameIcons.UpdateChallenge();
                            }

                            ForegroundManager.Instance.HideLoader();
                        }, default(Vector3));
                    }, _bankButtonOffset);
                }
            }
            else
            {
                // Without the tutorial, the daily-bonus and social-text checks wait for the strip
                // panel.
                StartCoroutine(this.WaitForStripBar());
            }
        }

        /// <summary>
        /// Waits a frame at a time for the strip panel, then hides the loader. It requests the
        /// daily bonus only if it has not been viewed, the draw has been viewed and no drawing is
        /// running; the loader shown here stays up until OnDaily hides it.
        /// </summary>
        private IEnumerator WaitForStripBar()
        {
            while (!ForegroundManager.Instance.stripPanel.isReady)
            {
                yield return new WaitForEndOfFrame();
            }

            ForegroundManager.Instance.HideLoader();

            if (!PlayerProfile.IsDailyViewed && PlayerProfile.IsDrawViewed && !Constants.IS_DRAWING)
            {
                ForegroundManager.Instance.ShowLoader(true, false);
                NetworkCommunication.Instance.GetDailyBonus();
            }

            // Throttles social-text fetches to one every UPDATE_SOCIALTEXT_LIMIT visits. With a
            // limit of 3: visit 1 fetches and sets the counter to 1, visits 2 and 3 raise it to 2
            // and 3, visit 3 resets it to 0, and visit 4 fetches again.
            if (Constants.COUNT_SOCIALTEXT == 0)
            {
                Constants.COUNT_SOCIALTEXT++;
                NetworkCommunication.Instance.GetSocialText();
            }
            else
            {
                Constants.COUNT_SOCIALTEXT++;
                if (Constants.COUNT_SOCIALTEXT >= Constants.UPDATE_SOCIALTEXT_LIMIT)
                {
                    Constants.COUNT_SOCIALTEXT = 0;
                }
            }
        }

        /// <summary>
        /// The charity listener is added only when charity exists, mirroring the guard in
        /// RemoveListeners; the deemphasized buttons are wired only if they were found.
        /// </summary>
        public override void AddListeners()
        {
            base.AddListeners();
            this.freeButton.onClick.AddListener(this.ClickFree);

            if (Constants.HAS_CHARITY)
            {
                this.charityButton.onClick.AddListener(this.ClickCharity);
            }

            this.bankButton.onClick.AddListener(this.ClickBank);
            this.settingsButton.onClick.AddListener(this.ClickSettings);
            this.talnetroButton.onClick.AddListener(this.ClickTalnetro);
            this.walletButton.onClick.AddListener(this.ClickWallet);

            if (_bankButton != null)
            {
                this._bankButton.onClick.AddListener(ClickBank);
            }
            if (_winnersButton != null)
            {
                this._winnersButton.onClick.AddListener(ClickTalnetro);
            }
            if (_walletButton != null)
            {
                this._walletButton.onClick.AddListener(ClickWallet);
            }
            if (_freeStuffButton != null)
            {
                this._freeStuffButton.onClick.AddListener(ClickFree);
            }
            if (_accountButton != null)
            {
                this._accountButton.onClick.AddListener(ClickSettings);
            }
        }

        public override void RemoveListeners()
        {
            // RemoveAllListeners drops only the listeners added in code, not any set in the
            // Inspector, so AddListeners must run again before these buttons respond.
            this.freeButton.onClick.RemoveAllListeners();

            if (Constants.HAS_CHARITY)
            {
                this.charityButton.onClick.RemoveAllListeners();
            }

            this.bankButton.onClick.RemoveAllListeners();
            this.settingsButton.onClick.RemoveAllListeners();
            this.talnetroButton.onClick.RemoveAllListeners();
            this.walletButton.onClick.RemoveAllListeners();

            if (this._freeStuffButton != null)
			{
                this._freeStuffButton.onClick.RemoveAllListeners();
            }

            if (this._bankButton != null)
            {
                this._bankButton.onClick.RemoveAllListeners();
            }

            if (this._accountButton != null)
            {
                this._accountButton.onClick.RemoveAllListeners();
            }

            if (this._winnersButton != null)
            {
                this._winnersButton.onClick.RemoveAllListeners();
            }

            if (this._walletButton != null)
            {
                this._walletButton.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Guards run in order: wallet disabled, bad app version, then the transaction blackout
        /// around the draw, which shows an info popup instead of opening the panel.
        /// </summary>
        private void ClickWallet()
        {
            if (MiniGameProperties.Instance.DisableWallet())
			{
                return;
            }

            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            if (ForegroundManager.Instance.SkipTransactions())
            {
                ForegroundManager.Instance.OpenPopup1Btn(POPUP.TICKET_EARNED, "The wallet is offline for 15 minutes around the draw " +
                    "time. All will be up and running again soon. Good luck tonight!", "Info", "Ok", null, TextAnchor.UpperCenter);
                return;
            }

            // The invite-status panel opens only when no popup is already showing.
            if (!ForegroundManager.Instance.isPopupShow)
            {
                ForegroundManager.Instance.PlayTouchEffectForwardSound();
                this.OpenPanel(PANEL.INVITE_STATUS);
            }
        }

        private void ClickBank()
        {
            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            if (ForegroundManager.Instance.SkipTransactions())
            {
                ForegroundManager.Instance.OpenPopup1Btn(POPUP.TICKET_EARNED, "The bank is offline for 15 minutes around the draw " +
                    "time. All will be up and running again soon. Good luck tonight!", "Info", "Ok", null, TextAnchor.UpperCenter);
                return;
            }

            // Pending queued credits are submitted before the bank opens.
            if (OfflineCache.Instance.Data.QueueCredits != null && OfflineCache.Instance.Data.QueueCredits.Count > 0)
            {
                ScoreManager.Instance.SubmitLastQueue(true);
            }

            // Listeners are cleared before PanelManager opens the bank, so this panel's buttons
            // stay inert until AddListeners runs again.
            if (!ForegroundManager.Instance.isPopupShow)
            {
                ForegroundManager.Instance.PlayTouchEffectForwardSound();
                RemoveListeners();
                PanelManager.Instance.OpenPanel(PANEL.BANK);
            }
        }

        /// <summary>
        /// Same pattern as the other navigation clicks: version check, popup check, clear
        /// listeners, then open the free-stuff panel.
        /// </summary>
        private void ClickFree()
        {
            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            if (!ForegroundManager.Instance.isPopupShow)
            {
                ForegroundManager.Instance.PlayTouchEffectForwardSound();
                RemoveListeners();
                PanelManager.Instance.OpenPanel(PANEL.FREE_STUFF);

            }
        }

        /// <summary>
        /// A cached CHARITY_STATUS opens the info panel at once; otherwise the loader shows, a
        /// one-shot OnCharityDone handler is attached and the status is fetched.
        /// </summary>
        private void ClickCharity()
        {
            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            if (!ForegroundManager.Instance.isPopupShow)
            {
                CharityStatus? charityStatus = Constants.CHARITY_STATUS;

                if (charityStatus.HasValue)
                {
                    ForegroundManager.Instance.PlayTouchEffectForwardSound();
                    RemoveListeners();
                    PanelManager.Instance.OpenPanel(PANEL.CHARITY_INFO);
                }
                else
                {
                    ForegroundManager.Instance.ShowLoader(true, false);
                    NetworkCommunication.OnCharityDone += new Action(this.OnCharityDone);
                    NetworkCommunication.Instance.GetCharity();
                }
            }
        }

        /// <summary>
        /// Detaches itself first so that it handles only one reply. If the status is still missing
        /// after the fetch, an error popup appears instead of the panel.
        /// </summary>
        private void OnCharityDone()
        {
            NetworkCommunication.OnCharityDone -= new Action(this.OnCharityDone);
            ForegroundManager.Instance.HideLoader();

            CharityStatus? charityStatus = Constants.CHARITY_STATUS;
            if (charityStatus.HasValue)
            {
                ForegroundManager.Instance.PlayTouchEffectForwardSound();
                RemoveListeners();
                PanelManager.Instance.OpenPanel(PANEL.CHARITY_INFO);
            }
            else
            {
                ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"), null);
            }
        }

        /// <summary>
        /// Opens the account panel after the usual version and popup checks.
        /// </summary>
        private void ClickSettings()
        {
            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            if (!ForegroundManager.Instance.isPopupShow)
            {
                ForegroundManager.Instance.PlayTouchEffectForwardSound();
                RemoveListeners();
                PanelManager.Instance.OpenPanel(PANEL.ACCOUNT);
            }
        }

        /// <summary>
        /// Opens the winners panel after the usual version and popup checks.
        /// </summary>
        private void ClickTalnetro()
        {
            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            if (!ForegroundManager.Instance.isPopupShow)
            {
                ForegroundManager.Instance.PlayTouchEffectForwardSound();
                RemoveListeners();
                PanelManager.Instance.OpenPanel(PANEL.WINNERS);
            }
        }

        /// <summary>
        /// Returns true only when it shows the review prompt, and does nothing once the review-done
        /// preference is nonzero. The first prompt needs level 2 with at least half the level's XP,
        /// or any level above 2; after that the level shown is stored and the next prompt needs 2
        /// more levels and half XP. Example: shown at level 3, so the next can come at level 5 with
        /// 50% XP. Level 1 never triggers it.
        /// </summary>
        private bool CheckLevelRate()
        {
            if (PlayerPrefs.GetInt("BigTimeUserReview", 0) == 0)
            {
                // The stored level is encrypted and is decrypted with the same key pair used
                // throughout this class.
                long level = Encryption.DecryptLong(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, PlayerProfile.Level.Number);
                float percent = PlayerProfile.GetXpPercent();

                int lastLevel = PlayerPrefs.GetInt("BigTimeUserSawReviewPopup", 0);
                if (lastLevel == 0)
                {
                    if (level == 2)
                    {
                        if (percent >= 0.5f)
                        {
                            PlayerPrefs.SetInt("BigTimeUserSawReviewPopup", (int)level);
                            NativeManager.Instance.AlertMessage("Love Big Time?", "Give us a great review in the app store!", 0);
                            return true;
                        }
                    }
                    else
                    if (level > 2)
                    {
                        PlayerPrefs.SetInt("BigTimeUserSawReviewPopup", (int)level);
                        NativeManager.Instance.AlertMessage("Love Big Time?", "Give us a great review in the app store!", 0);
                        return true;
                    }
                }
                else
                {
                    int pattern = lastLevel + 2;
                    if (level >= pattern && percent >= 0.5f)
                    {
                        PlayerPrefs.SetInt("BigTimeUserSawReviewPopup", (int)level);
                        NativeManager.Instance.AlertMessage("Love Big Time?", "Give us a great review in the app store!", 0);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds both prompt strings before checking whether the prompt applies. Tickets are
        /// INVITE_TICKET_AMOUNT × 50 and cash is CashConstantAmount × 50; the per-friend cash is
        /// formatted to two decimals, so 0.5 becomes "0.50". The popup rules match CheckLevelRate
        /// except that the first prompt needs level 3.
        /// </summary>
        private bool CheckInviteFriend()
        {
            int numFriends = 50;

            int tickets = Constants.INVITE_TICKET_AMOUNT * numFriends;
            float cash = Constants.CASH_DATA.CashConstantAmount * numFriends;

            string body = "Would you like {0} free tickets and ${1}?".Replace("{0}", Conversion.AddCommas(tickets));

            // The total cash uses float.ToString with the current culture and no fixed decimals,
            // unlike the per-friend amount below.
            body = body.Replace("{1}", cash.ToString());

            string nf = numFriends == 1 ? numFriends.ToString() + " friend" : numFriends.ToString() + " friends";
            string body2 = "Invite {0} - For every friend who joins get {1} tickets and ${2}!".Replace("{0}", nf);

            body2 = body2.Replace("{1}", Conversion.AddCommas(Constants.INVITE_TICKET_AMOUNT));

            string rewardsStr = string.Format("{0:0.00}", Constants.CASH_DATA.CashConstantAmount);
            body2 = body2.Replace("{2}", rewardsStr);

            if (PlayerPrefs.GetInt("BigTimeUserInvitePopup", 0) == 0)
            {
                long level = Encryption.DecryptLong(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, PlayerProfile.Level.Number);
                float percent = PlayerProfile.GetXpPercent();

                int lastLevel = PlayerPrefs.GetInt("BigTimeUserSawInvitePopup", 0);
                if (lastLevel == 0)
                {
                    // First invite prompt: level 3 with at least half XP, or any level above 3.
                    // The stored level then sets the threshold for later prompts.
                    if (level == 3)
                    {
                        if (percent >= 0.5f)
                        {
                            PlayerPrefs.SetInt("BigTimeUserSawInvitePopup", (int)level);
                            NativeManager.Instance.AlertMessage(body, body2, 1);
                            return true;
                        }
                    }
                    else
                    if (level > 3)
                    {
                        PlayerPrefs.SetInt("BigTimeUserSawInvitePopup", (int)level);
                        NativeManager.Instance.AlertMessage(body, body2, 1);
                        return true;
                    }
                }
                else
                {
                    // After the first prompt, another needs the level to reach the stored level
                    // plus 2 with at least half XP; for example, a prompt stored at level 4 allows
                    // the next at level 6.
                    int pattern = lastLevel + 2;
                    if (level >= pattern && percent >= 0.5f)
                    {
                        PlayerPrefs.SetInt("BigTimeUserSawInvitePopup", (int)level);
                        NativeManager.Instance.AlertMessage(body, body2, 1);
                        return true;
                    }
                }
            }

            return false;
        }

        private void ShowALROTROSurvey()
        {
            if (!PlayerProfile.IsDailyViewed || !PlayerProfile.IsDrawViewed || Constants.IS_DRAWING)
            {
                return;
            }
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                return;
            }

            if (Constants.IS_FIRST_TIME_TUTORIAL)
            {
                return;
            }

            if (LocalizationManager.Instance.LanguageCode == "en")
            {
                long accountLevel = Encryption.DecryptLong(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, PlayerProfile.Level.Number);

                if (accountLevel >= 5)
                {
                    string surveyValue = PlayerPrefs.GetString("bclcsc3.0", Encryption.Encrypt(ENCRYPTION_PREFIX,
                        ENCRYPTION_SUFFIX, 0));

                    int sawSurvay = Encryption.DecryptInt(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, surveyValue);

                    if (sawSurvay == 0 && !ForegroundManager.Instance.isPopupShow)
                    {
                        string body = "Would you like to spend <color=#ffcc00>$3.00</color> to participate in a"
                            + " special <color=#ffcc00>$10,000 draw</color>? The app will be <color=#ffcc00>ad-free</color>"
                            + " while you are participating in the special draw.";

                        int rand = UnityEngine.Random.Range(0, 3);
                        if (rand == 1)
                        {
                            body = "Would you like to spend <color=#ffcc00>$3.00</color> to receive"
                                + " <color=#ffcc00>100,000 bonus tickets</color> for the next draw?"
                                + " The app would be <color=#ffcc00>ad-free</color> until the next draw.";
                        }
                        else if (rand == 2)
                        {
                            body = "Would you like to spend <color=#ffcc00>$5.00</color> to participate in a"
                                + " special <color=#ffcc00>$10,000 draw</color> and receive <color=#ffcc00>100,000"
                                + " bonus tickets</color> for the next draw? The app will be <color=#ffcc00>ad-free</color>"
                                + " while you are participating in the special draw.";
                        }
                        else
                        {
                            rand = 0;
                        }

                        string lvlRange = "5-24";

                        if (accountLevel >= 105)
                        {
                            lvlRange = "105+";
                        }
                        else
                        if (accountLevel >= 85)
                        {
                            lvlRange = "85-104";
                        }
                        else
                        if (accountLevel >= 65)
                        {
                            lvlRange = "65-84";
                        }
                        else
                        if (accountLevel >= 45)
                        {
                            lvlRange = "45-64";
                        }
                        else
                        if (accountLevel >= 25)
                        {
                            lvlRange = "25-44";
                        }
                        else
                        {
                            lvlRange = "5-24";
                        }

                        ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, body, "Message", "Yes", "No",
                        delegate (string obj)
                        {
                            PlayerPrefs.SetString("bclcsc3.0", Encryption.Encrypt(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, 1));

                            Analytics.CustomEvent("Survey ALROTRO 4.0", new Dictionary<string, object>()
                            {
                                { "SurveyQ", "Question" + rand },
                                { "Response", "Yes" }, { "Level", lvlRange }});

                            ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, "Thank you for responding to "
                                + "our survey, <color=#ffcc00>NO money has been charged</color>.  We value your input"
                                + " as we work on creating exciting new features!", "Thank You", "Ok", null, TextAnchor.UpperCenter);
                        },
                        delegate (string obj)
                        {
                            PlayerPrefs.SetString("bclcsc3.0", Encryption.Encrypt(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, 1));

                            Analytics.CustomEvent("Survey ALROTRO 4.0", new Dictionary<string, object>()
                            {
                                { "SurveyQ", "Question" + rand },
                                { "Response", "No" }, { "Level", lvlRange } });

                            ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, "Thank you for responding to "
                                + "our survey, <color=#ffcc00>NO money has been charged</color>.  We value your input"
                                + " as we work on creating exciting new features!", "Thank You", "Ok", null, TextAnchor.UpperCenter);
                        }, TextAnchor.UpperCenter);
                    }

                }
            }
        }

        /// <summary>
        /// Asks the premium question at most once. It requires a viewed daily and draw, no drawing
        /// in progress, a non-single-game build, no pending first-time tutorial, English language,
        /// level 5 or higher, an unset stored flag and no open popup.
        /// </summary>
        private void ShowPremiumNoAdQuestion()
		{
            if (!PlayerProfile.IsDailyViewed || !PlayerProfile.IsDrawViewed || Constants.IS_DRAWING)
            {
                return;
            }
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                return;
            }

            if (Constants.IS_FIRST_TIME_TUTORIAL)
            {
                return;
            }

            if (LocalizationManager.Instance.LanguageCode == "en")
            {
                long accountLevel = Encryption.DecryptLong(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, PlayerProfile.Level.Number);

                if (accountLevel >= 5)
                {
                    // The default is an encrypted 0, so a missing key decrypts as "not yet asked".
                    string surveyValue = PlayerPrefs.GetString("pre_n_ad5", Encryption.Encrypt(ENCRYPTION_PREFIX,
                        ENCRYPTION_SUFFIX, 0));

                    int sawSurvay = Encryption.DecryptInt(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, surveyValue);

                    if (sawSurvay == 0 && !ForegroundManager.Instance.isPopupShow)
                    {
                        string body = "Would you like to spend <color=#ffcc00>$5.00</color> a month to be"
                            + " a <color=#ffcc00>premium</color> TALNETRO user and never see an ad again across"
                            + " all of our apps and games?";

                        // Buckets the level for the event. Example: 70 fails the 105 and 85 checks
                        // and meets 65, giving "65-84"; levels 5 to 24 fall through to "5-24".
                        string lvlRange = "5-24";

                        if (accountLevel >= 105)
                        {
                            lvlRange = "105+";
                        }
                        else
                        if (accountLevel >= 85)
                        {
                            lvlRange = "85-104";
                        }
                        else
                        if (accountLevel >= 65)
                        {
                            lvlRange = "65-84";
                        }
                        else
                        if (accountLevel >= 45)
                        {
                            lvlRange = "45-64";
                        }
                        else
                        if (accountLevel >= 25)
                        {
                            lvlRange = "25-44";
                        }
                        else
                        {
                            lvlRange = "5-24";
                        }

                        // The Yes and No callbacks differ only in the Response value. Each stores
                        // an encrypted 1 so the question never repeats, logs the question text and
                        // level bucket, and shows a thank-you popup.
                        ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, body, "Message", "Yes", "No",
                        delegate (string obj)
                        {
                            PlayerPrefs.SetString("pre_n_ad5", Encryption.Encrypt(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, 1));

                            Analytics.CustomEvent("Survey PremNoAdQ", new Dictionary<string, object>()
                            {
                                { "SurveyQ", body },
                                { "Response", "Yes" }, { "Level", lvlRange }});

                            ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, "Thank you for responding to "
                                + "our survey, <color=#ffcc00>NO money has been charged</color>.  We value your input"
                                + " as we work on creating exciting new features!", "Thank You", "Ok", null, TextAnchor.UpperCenter);
                        },
                        delegate (string obj)
                        {
                            PlayerPrefs.SetString("pre_n_ad5", Encryption.Encrypt(ENCRYPTION_PREFIX, ENCRYPTION_SUFFIX, 1));

                            Analytics.CustomEvent("Survey PremNoAdQ", new Dictionary<string, object>()
                            {
                                { "SurveyQ", body },
                                { "Response", "No" }, { "Level", lvlRange } });

                            ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, "Thank you for responding to "
                                + "our survey, <color=#ffcc00>NO money has been charged</color>.  We value your input"
                                + " as we work on creating exciting new features!", "Thank You", "Ok", null, TextAnchor.UpperCenter);
                        }, TextAnchor.UpperCenter);
                    }

                }
            }
		}

        /// <summary>
        /// Finds the holder's named child buttons, wires their clicks and spreads the found buttons
        /// evenly across a 400-unit width centered on 0. Only the x position changes; y and z are
        /// kept.
        /// </summary>
        private void OrganizeDeempahsizedButtons()
		{
            if (this._deemphasizedButtonHolder != null)
            {
                if (this._deemphasizedButtonHolder.transform.Find("BankButton") != null)
                {
                    this._bankButton = this._deemphasizedButtonHolder.transform.Find("BankButton").GetComponent<Button>();
                }

                if (this._deemphasizedButtonHolder.transform.Find("TalnetroButton") != null)
                {
                    this._winnersButton = this._deemphasizedButtonHolder.transform.Find("TalnetroButton").GetComponent<Button>();
                }

                if (this._deemphasizedButtonHolder.transform.Find("WalletButton") != null)
                {
                    this._walletButton = this._deemphasizedButtonHolder.transform.Find("WalletButton").GetComponent<Button>();
                }

                if (this._deemphasizedButtonHolder.transform.Find("FreeButton") != null)
                {
                    this._freeStuffButton = this._deemphasizedButtonHolder.transform.Find("FreeButton").GetComponent<Button>();
                }

                if (this._deemphasizedButtonHolder.transform.Find("SettingButton") != null)
                {
                    this._accountButton = this._deemphasizedButtonHolder.transform.Find("SettingButton").GetComponent<Button>();
                }

                if (this._deemphasizedButtonHolder.GetComponent<RectTransform>() != null)
                {
                    float reducedWidth = 400f;

                    List<Button> loadedButtons = new List<Button>();
                    
                    if (this._bankButton != null)
                    {
                        loadedButtons.Add(this._bankButton);
                        this._bankButton.onClick.AddListener(ClickBank);
                    }
                    if (this._winnersButton != null)
                    {
                        loadedButtons.Add(this._winnersButton);
                        this._winnersButton.onClick.AddListener(ClickTalnetro);
                    }
                    // When the wallet is disabled, its button is hidden and left out of the
                    // spacing, so the remaining buttons close the gap.
                    if (this._walletButton != null)
                    {
                        if (!MiniGameProperties.Instance.DisableWallet())
                        {
                            loadedButtons.Add(this._walletButton);
                            this._walletButton.onClick.AddListener(ClickWallet);
                        }
                        else
                        {
                            this._walletButton.gameObject.SetActive(false);
                        }
                    }
                    if (this._freeStuffButton != null)
                    {
                        loadedButtons.Add(this._freeStuffButton);
                        this._freeStuffButton.onClick.AddListener(ClickFree);
                    }
                    if (this._accountButton != null)
                    {
                        loadedButtons.Add(this._accountButton);
                        this._accountButton.onClick.AddListener(ClickSettings);
                    }

                    // n buttons leave n+1 equal gaps. Example: with 5 buttons the gap count is 6,
                    // giving x of about -133.3, -66.7, 0, 66.7 and 133.3; with 4 buttons the
                    // values are -120, -40, 40 and 120.
                    float gapNum = loadedButtons.Count + 1;

                    for (int i = 0; i < loadedButtons.Count; i++)
					{
                        // i+1 is an int, but gapNum is a float, so the division is fractional
                        // rather than integer.
                        float horPos = ((i + 1)/gapNum * reducedWidth) - (0.5f * reducedWidth);
                        RectTransform rt = loadedButtons[i].GetComponent<RectTransform>();
                        rt.anchoredPosition3D = new Vector3(horPos, rt.anchoredPosition3D.y, rt.anchoredPosition3D.z);
                    }
                }
            }
		}
    }
}
