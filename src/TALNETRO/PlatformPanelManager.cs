/*
 * Keeps one persistent object that drives the app's top-level flow between the intro, main menu,
 * game and daily-bonus scenes, and relays game lifecycle calls such as start, pause, resume,
 * restart and game over to the current PlatformGameScene component. A scene switch runs in this
 * order: SwitchScene, then PanelManager closes the current panel, then LoadNewLevel destroys the
 * old scene component and updates _currentscene, then WaitForLoadUIAsync toggles the UI roots and
 * adds the new scene component. Per-game challenge counters in _challenges become score targets
 * through GetChallengeNum, and GameOver credits tickets and raises a counter when a score meets
 * its target. Tutorial progress lives in _tutorialStep, and a per-game completion flag is kept in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using LanlaTix;

namespace TALNETRO
{
    /// <summary>
    /// Reached through Instance. Awake marks its GameObject DontDestroyOnLoad, so fields such as
    /// _challenges, _currentscene and _gameScene survive Unity scene loads.
    /// </summary>
    public class PlatformPanelManager : MonoBehaviour
    {
        /// <summary>
        /// Cached by the Instance getter so the scene search runs only while no instance is known.
        /// </summary>
        private static PlatformPanelManager _instance;
        /// <summary>
        /// Shows bundle download progress in LoadAssetBundles. When it is null, progress goes to
        /// the ForegroundManager loader instead.
        /// </summary>
        public ProgressLoader progressBar;
        /// <summary>
        /// Raised by FinishedStepTutorial while _tutorialStep is still at or below maxTutorialStep.
        /// The bool passed on is the showChallenge argument.
        /// </summary>
        public static event System.Action<bool> onFinishedStepTutorial;
        /// <summary>
        /// Raised by FinishedStepTutorial once _tutorialStep has passed maxTutorialStep.
        /// </summary>
        public static event System.Action<bool> onFinishedTutorial;

        /// <summary>
        /// Finds the instance lazily: it reuses one already in the scene, or else creates a new
        /// GameObject with this component. A component created that way runs Awake like any other,
        /// but its inspector fields such as MainUIScene and GameUIScene hold their default values.
        /// </summary>
        public static PlatformPanelManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // FindObjectOfType searches every loaded object, which is why the result is
                    // cached in _instance.
                    _instance = FindObjectOfType(typeof(PlatformPanelManager)) as PlatformPanelManager;
                    if (_instance == null)
                    {
                        // AddComponent runs Awake at once, so the new object is already
                        // DontDestroyOnLoad when it is returned.
                        _instance = new GameObject("PlatformPanelManager").AddComponent<PlatformPanelManager>();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Inspector-set game. It is copied into _currentGameInfo in Start and again in the
        /// SwitchScene overload that takes a GameId.
        /// </summary>
        public GameInfo gameToLoad;
        public Panel[] Panels;
        /// <summary>
        /// Root of the main menu UI. WaitForLoadUIAsync activates it on entering Main and
        /// deactivates it on entering DailyBonus.
        /// </summary>
        public GameObject MainUIScene;
        /// <summary>
        /// Root of the intro UI. It is hidden when Main is loaded from the intro scene and when
        /// DailyBonus is loaded.
        /// </summary>
        public GameObject IntroUIScene;

        /// <summary>
        /// Root of the mini-game UI, exposed as GameUIScene. It may be null, and every use in this
        /// class checks for null before touching it.
        /// </summary>
        [SerializeField]
        private GameObject _miniGameObject;
        public GameObject GameUIScene
        {
            get
            {
                return _miniGameObject;
            }
            set
            {
                _miniGameObject = value;
            }
        }


        /// <summary>
        /// Instantiated into DailyBonusScene each time the DailyBonus UI loads. That copy is
        /// deactivated and destroyed when Main is next loaded from the daily scene.
        /// </summary>
        public GameObject DailyBonusScenePrefab;
        private GameObject DailyBonusScene;
        /// <summary>
        /// Which top-level scene is active. Start sets it to INTRO and LoadNewLevel changes it.
        /// Most game-facing methods act only when it is GAME.
        /// </summary>
        private SCENE _currentscene;
        public SCENE currentScene { get { return _currentscene; } }
        /// <summary>
        /// Target of the switch in progress. SwitchScene sets it, and LoadNewLevel reads it only
        /// after the current panel has finished closing.
        /// </summary>
        private SCENE _toScene;
        public SCENE toScene { get { return _toScene; } }
        /// <summary>
        /// The scene behaviour component (IntroScene, MainScene or DailyScene) added to this
        /// GameObject. LoadNewLevel destroys it on every switch, and WaitForLoadUIAsync adds the
        /// replacement.
        /// </summary>
        private Scene _scene;
        /// <summary>
        /// The PlatformGameScene component that game lifecycle calls go through. SwitchingToPanel
        /// creates it when it is missing, and entering the daily scene destroys it. Pause, Resume,
        /// GameOver and the Call* wrappers use it without a null check.
        /// </summary>
        private PlatformGameScene _gameScene;
        /// <summary>
        /// Game whose id keys the tutorial flags, challenge counters, ticket names and bundle
        /// lookups. It stays null until Start has run.
        /// </summary>
        private GameInfo _currentGameInfo;
        public GameInfo gameInfo { get { return _currentGameInfo; } }
        /// <summary>
        /// Panel that MainScene should open once loaded. It is passed on in WaitForLoadUIAsync.
        /// </summary>
        private PANEL _toPanel;
        /// <summary>
        /// Bundle held for the current game. The retry path of FailedLoadBundle and
        /// DownloadProgress assign it, and UnloadAssetBundle clears it.
        /// </summary>
        private AssetBundle _assetBundle;
        /// <summary>
        /// Maps challenge ticket keys, for example "RoverRanger-Challenge", to the number of
        /// challenges completed in that game. GetChallengeNum turns each count into the next score
        /// target.
        /// </summary>
        private Dictionary<string, int> _challenges;
        /// <summary>
        /// Set to true by SetChallenge, whichever branch it takes, and back to false by
        /// ClearChallenge.
        /// </summary>
        private bool _isSetChallenge;
        public bool isSetChallenge { get { return _isSetChallenge; } }

        /// <summary>
        /// True while a challenge or tutorial overlay is up. While it is set, Resume keeps the
        /// in-game UI hidden.
        /// </summary>
        private bool _isShowChallenge;
        public bool isShowChallenge { get { return _isShowChallenge; } }

        /// <summary>
        /// Also serves as the wait flag for WaitForFirstTutorial. That coroutine does not show the
        /// tutorial until this flag is set back to false, through ResetInGameTutBar or the setter.
        /// </summary>
        private bool _isShowTutBar;
        public bool isShowTutBar
        {
            get
            {
                return _isShowTutBar;
            }
            set
            {
                _isShowTutBar = value;
            }
        }

        /// <summary>
        /// Holds the MD5Core hash of the key passed to HandleSetFingerPrint, not the key itself. It
        /// stays empty until that handler runs.
        /// </summary>
        private string _webGLFingerPrint = string.Empty;
        public string WebGLFingerPrint
        {
            get { return _webGLFingerPrint; }
        }

        /// <summary>
        /// Returns an empty string, not null, when no game scene exists.
        /// </summary>
        public string gameHelpData
        {
            get
            {
                if (_gameScene != null)
                {
                    return _gameScene.helpData;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Current in-game tutorial step. Every game start, restart, retry, level change and
        /// challenge display sets it to 0, and FinishedStepTutorial increments it.
        /// </summary>
        private int _tutorialStep;
        public int tutorialStep
        {
            get
            {
                return _tutorialStep;
            }
            set
            {
                _tutorialStep = value;
            }
        }
        /// <summary>
        /// The getter reloads the field from _gameScene.maxHelpStep on every read, or sets it to 0
        /// without a game scene, so the field only holds the last value read.
        /// </summary>
        private int _maxTutorialStep;
        public int maxTutorialStep
        {
            get
            {
                if (_gameScene != null)
                {
                    _maxTutorialStep = _gameScene.maxHelpStep;
                }
                else
                {
                    _maxTutorialStep = 0;
                }

                return _maxTutorialStep;
            }
        }
        /// <summary>
        /// Encrypted form of the final score from the last GameOver. It is null until the first
        /// game over.
        /// </summary>
        private string _endScore;
        public string EndScore
        {
            get
            {
                return _endScore;
            }
        }

        /// <summary>
        /// Set to true only in LoadAssetBundles, once loader progress reaches 1.
        /// </summary>
        private bool _isAssetsLoaded = false;
        public bool isAssetsLoaded
        {
            get
            {
                return _isAssetsLoaded;
            }
        }

        /// <summary>
        /// While it is true and the scene is INTRO, Update polls bundle progress every frame.
        /// FailedLoadBundle's retry sets it; WaitForLoadUIAsync, LoadAssetBundles and
        /// FailedLoadBundle clear it.
        /// </summary>
        private bool _isBundleLoading;
        /// <summary>
        /// Handle to the DownloadProgress coroutine, kept so FailedLoadBundle can stop a download
        /// that is still running.
        /// </summary>
        private Coroutine _downloadRoutine;
        private AudioClip[] _gameAudioClips;

        public AssetBundle currentAssetBundle
        {
            get
            {
                return _assetBundle;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so any change a caller makes alters the counts
        /// that GameOver and GetChallengeNum use.
        /// </summary>
        public Dictionary<string, int> Challenges
        {
            get
            {
                return _challenges;
            }
        }
        #region Async Unity Object

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a single alert handler through
        /// disable and enable cycles. The game view is blurred whenever this object becomes
        /// enabled.
        /// </summary>
        private void OnEnable()
        {
            NativeManager.alertEvent += OnAlert;
            BlurGame();

        }

        private void OnDisable()
        {
            NativeManager.alertEvent -= OnAlert;
        }

        /// <summary>
        /// Stores only the hash of key. WebGLFingerPrint then exposes it.
        /// </summary>
        private void HandleSetFingerPrint(string key)
        {
            _webGLFingerPrint = MD5Core.GetHashString(key);
        }
        #endregion

        #region Awake
        /// <summary>
        /// Detects the very first launch. IsFirstLogin is set only while the one-shot int flag is
        /// still 0 and no first-login date string is stored. The flag is then set to 1, so later
        /// launches skip the check even if the date remains empty.
        /// </summary>
        void Awake()
        {
            // Keeps this manager and its scene components alive across Unity scene loads,
            // including the additive mini-game scene load.
            DontDestroyOnLoad(gameObject);

            if (PlayerPrefs.GetInt("SPECIAL VARIABLE FOR FIRST LOGIN", 0) == 0)
            {
                if (!PlayerPrefs.HasKey("BigTimePlayerFirstLogInDate") ||
                    PlayerPrefs.GetString("BigTimePlayerFirstLogInDate", string.Empty) == string.Empty)
                {
                    Constants.IsFirstLogin = true;
                    PlayerPrefs.SetInt("SPECIAL VARIABLE FOR FIRST LOGIN", 1);
                }
            }

            // Must run before Start, which reads LanguageCode for its analytics events.
            LocalizationManager.Instance.Initialize();
        }

        /// <summary>
        /// Handles the result of a native alert. id 0 is the app-rating prompt and id 1 the invite
        /// prompt. The choice is stored in PlayerPrefs as 1 for accepted and 0 for declined, and
        /// any other id is ignored.
        /// </summary>
        private void OnAlert(bool isSucceed, int id)
        {
            if (id == 0)
            {
                if (isSucceed)
                {
                    // Opens the store rating page through OpenAppStore, then records that the user
                    // accepted.
                    OpenAppStore.RateApp("BigTimeUserReview", "APP_STORE_ID_PLACEHOLDER", "PACKAGE_NAME_PLACEHOLDER");

                    PlayerPrefs.SetInt("BigTimeUserReview", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("BigTimeUserReview", 0);
                }
            }
            else if (id == 1) //User Invite
            {
                if (isSucceed)
                {
                    // Outside the main scene, the invite panel is passed as the target panel, so
                    // MainScene opens it after the switch finishes. On the main scene it opens at
                    // once.
                    if (_currentscene != SCENE.MAIN)
                    {
                        SwitchScene(SCENE.MAIN, PANEL.INVITE_FRIENDS);
                    }
                    else
                    {
                        PanelManager.Instance.OpenPanel(PANEL.INVITE_FRIENDS);
                    }

                    PlayerPrefs.SetInt("BigTimeUserInvitePopup", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("BigTimeUserInvitePopup", 0);
                }

            }
        }
        #endregion
        #region Start
        /// <summary>
        /// Runs as a coroutine. It sends the launch analytics events, waits to the end of the first
        /// frame, then does the one-time setup and enters the INTRO scene with an IntroScene
        /// component.
        /// </summary>
        IEnumerator Start()
        {
            string eventName = "Start Application";

            var parameters = new Dictionary<string, object>();
            // The same four parameters are rebuilt below for the first-launch event and again in
            // OnApplicationPause on every return to the foreground.
            parameters.Add("Version", "3.2.3");
            parameters.Add("Language", LocalizationManager.Instance.LanguageCode);
            parameters.Add("Bundle Version", Constants.BUNDLE_VERSION);
            parameters.Add("Platform", Constants.PLATFORM);
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

            // IsFirstLogin was set in Awake, which Unity runs before Start, so the first-launch
            // event is sent on the launch that detected it.
            if (Constants.IsFirstLogin)
            {
                string eventNameF = "First Launch";
                parameters = new Dictionary<string, object>();
                parameters.Add("Version", "3.2.3");
                parameters.Add("Language", LocalizationManager.Instance.LanguageCode);
                parameters.Add("Bundle Version", Constants.BUNDLE_VERSION);
                parameters.Add("Platform", Constants.PLATFORM);
                UnityEngine.Analytics.Analytics.CustomEvent(eventNameF, parameters);
            }

            // The rest of the setup, including setting _currentscene to INTRO, happens only after
            // the first frame has rendered. Until then _currentscene keeps its default value and
            // _currentGameInfo is null.
            yield return new WaitForEndOfFrame();

            // Tells the Mono runtime to use its reflection-based serializer instead of generating
            // serialization code at run time.
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

            // A missing stored version reads as -1, so a first run clears Unity's bundle cache as
            // well as any launch where the stored bundle version differs from BUNDLE_VERSION.
            if (PlayerPrefs.GetInt("BigTimeBundleVersion", -1) != Constants.BUNDLE_VERSION)
            {
                Caching.ClearCache();
            }

            // The constant's current value is the default, so it is kept when nothing is stored.
            Constants.INVITE_LIMIT = PlayerPrefs.GetInt("BigTimeFacebookInviteLimit", Constants.INVITE_LIMIT);

            PlayerPrefs.SetString("BigTimeCurrentVersion", "3.2.3");
            // Marks a fixed set of six games as unlocked on every launch. ClearAllCache writes the
            // same flags except Slot001.
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.KineticConsole.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.GustyGrove.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.BeamingBoxes.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.RoverRanger.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.GalacticGateways.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.Slot001.ToString(), 1);

            // Profile parameters are reset before the intro scene component is added, so
            // IntroScene starts from fresh values.
            PlayerProfile.ResetParams();
            _currentscene = SCENE.INTRO;
            _scene = gameObject.AddComponent<IntroScene>();
            _currentGameInfo = gameToLoad;
        }
        #endregion

        #region OnApplicationPause
        /// <summary>
        /// On pause it saves the offline cache and auto-pauses a running game. On resume it records
        /// offline time, auto-resumes, refreshes the invite limit and social text, and resends the
        /// launch analytics event.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Nothing is saved or paused during the first play.
                if (!Constants.IS_FIRST_PLAY)
                {
                    OfflineCache.Instance.Save("bigtime-offline");

                    // Auto-pause fires only over live gameplay: no loader, popup or ad showing, no
                    // panel open, not a slot game and the game not already over. Pause then opens
                    // the pause panel only when GameIsTheFocus is true; otherwise it just hides
                    // the in-game UI.
                    if (!ForegroundManager.Instance.isLoading && !ForegroundManager.Instance.isPopupShow
                   && _currentscene == SCENE.GAME && _gameScene != null && !DraneVelConnector.Instance.MiniGameManager.ShowingInGameAd
                   && PanelManager.Instance.type == PANEL.NONE && !IsSlot && !_gameIsAlreadyOver)
                    {
                        Pause(GameIsTheFocus);
                    }
                }
            }
            else
            {
                if (!Constants.IS_FIRST_PLAY)
                {
                    if (NetworkCommunication.Instance.registered)
                    {
                        // Records time spent offline only for registered users who come back
                        // without a connection, and never in the intro scene.
                        if (!NetworkListener.Instance.AbleToConnectWithNetwork(false) && _currentscene != SCENE.INTRO)
                        {
                            string offlineTimes = PlayerPrefs.GetString("BigTimeLikeTALNETRO", string.Empty);

                            // The new timestamp is appended only to an existing non-empty value,
                            // for example "A" becomes "A|stamp". An empty stored value is written
                            // back unchanged.
                            if (offlineTimes != string.Empty)
                            {
                                long dateTimeStamp = Utilities.GetUTCTimeStampOnlyHour();
                                offlineTimes = offlineTimes + "|" + dateTimeStamp;
                            }

                            PlayerPrefs.SetString("BigTimeLikeTALNETRO", offlineTimes);
                        }
                    }

                    // Uses the same guard as the auto-pause. If PanelManager reports any panel
                    // other than NONE when the app returns, the game stays paused and is left to
                    // that panel.
                    if (!ForegroundManager.Instance.isLoading && !ForegroundManager.Instance.isPopupShow
                    && _currentscene == SCENE.GAME && _gameScene != null && !DraneVelConnector.Instance.MiniGameManager.ShowingInGameAd
                    && PanelManager.Instance.type == PANEL.NONE && !IsSlot && !_gameIsAlreadyOver)
                    {
                        Resume();
                    }
                }

                Constants.INVITE_LIMIT = PlayerPrefs.GetInt("BigTimeFacebookInviteLimit", Constants.INVITE_LIMIT);

                // The social text is requested only when a user id is known, and the counter is
                // set to 1 before the request goes out.
                if (NetworkID.UserID != string.Empty)
                {
                    Constants.COUNT_SOCIALTEXT = 1;
                    NetworkCommunication.Instance.GetSocialText();
                }

                // Sends the same event as Start, so every return to the foreground counts as an
                // application start.
                string eventName = "Start Application";

                var parameters = new Dictionary<string, object>();
                parameters.Add("Version", "3.2.3");
                parameters.Add("Language", LocalizationManager.Instance.LanguageCode);
                parameters.Add("Bundle Version", Constants.BUNDLE_VERSION);
                parameters.Add("Platform", Constants.PLATFORM);
                UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
            }
        }
        #endregion

        #region In-Game Tutorial
        /// <summary>
        /// Advances the tutorial one step. Reaching exactly maxTutorialStep stores the per-game
        /// completion flag, and going past it raises onFinishedTutorial instead of
        /// onFinishedStepTutorial. For example, with a maximum of 3 and starting from 0, calls 1 to
        /// 3 raise the step event (the third also saves the flag) and call 4 raises the finished
        /// event. With no game scene the maximum reads 0, so the first call goes straight to the
        /// finished event without saving the flag.
        /// </summary>
        public void FinishedStepTutorial(bool showChallenge = true)
        {
            _tutorialStep++;

            if (_tutorialStep == maxTutorialStep)
            {
                PlayerPrefs.SetInt("BigTimeInGameTutorial" + _currentGameInfo.IdAsString, 1);
            }

            if (_tutorialStep > maxTutorialStep)
            {
                if (onFinishedTutorial != null)
                {
                    onFinishedTutorial(showChallenge);
                }
            }
            else
            {
                if (onFinishedStepTutorial != null)
                {
                    onFinishedStepTutorial(showChallenge);
                }
            }
        }

        /// <summary>
        /// Shows the tutorial hint at a viewport point shifted 0.075 right and 0.05 down, in
        /// viewport units where 0 to 1 spans the screen. For example, (0.5, 0.5) becomes (0.575,
        /// 0.45).
        /// </summary>
        public void ShowInGameTutorialAtLocation(Vector3 viewPort)
        {

            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _isShowChallenge = true;

                Vector3 offsetViewPort = viewPort;
                offsetViewPort.x = offsetViewPort.x + 0.075f;
                offsetViewPort.y = offsetViewPort.y - 0.05f;

                _gameScene.ShowTutorialAtLocation(offsetViewPort, _tutorialStep);
            }
        }

        /// <summary>
        /// With needWait, only the first call while the tutorial bar is not up starts the waiting
        /// coroutine. Later waiting calls do nothing until _isShowTutBar is cleared again. Without
        /// needWait the current step is shown at once.
        /// </summary>
        public void ShowInGameTutorial(bool needWait = false)
        {
            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _isShowChallenge = true;

                if (needWait)
                {
                    if (!_isShowTutBar)
                    {
                        _isShowTutBar = true;
                        StartCoroutine(WaitForFirstTutorial());
                    }
                }
                else
                {
                    _gameScene.ShowTutorial(_tutorialStep);
                }
            }
        }

        /// <summary>
        /// Checks the flag once per frame. The scene is checked again afterwards because the player
        /// may have left the game while waiting. A SwitchScene call also ends this coroutine
        /// through StopAllCoroutines.
        /// </summary>
        private IEnumerator WaitForFirstTutorial()
        {
            while (_isShowTutBar)
            {
                yield return new WaitForEndOfFrame();
            }

            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _gameScene.ShowTutorial(_tutorialStep);
            }
        }

        /// <summary>
        /// Starts a challenge from tutorial step 0. Pause(false) pauses the game without opening
        /// the pause panel and hides the in-game UI while the challenge is shown.
        /// </summary>
        public void ShowInGameChallenge()
        {
            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _isShowChallenge = true;
                _tutorialStep = 0;
                Pause(false);
                _gameScene.ShowChallenge();
            }
        }

        /// <summary>
        /// _isShowChallenge is cleared before Resume so that Resume shows the in-game UI again when
        /// the game has focus.
        /// </summary>
        public void ResetInGameChallenge()
        {
            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _tutorialStep = 0;
                _isShowChallenge = false;

                Resume();
            }
        }

        /// <summary>
        /// Shows the tutorial bar only while this game's completion flag is unset. Both flags are
        /// raised, and the game is paused without a panel.
        /// </summary>
        public void ShowInGameTutBar()
        {
            if (_currentscene == SCENE.GAME && _gameScene != null && CheckTutorial())
            {
                _isShowTutBar = true;
                _isShowChallenge = true;

                Pause(false);
                _gameScene.ShowTutorialBar();
            }
        }

        /// <summary>
        /// Clearing _isShowTutBar releases WaitForFirstTutorial. _isShowChallenge is left as it is,
        /// so after ShowInGameTutBar set it, Resume keeps the in-game UI hidden.
        /// </summary>
        public void ResetInGameTutBar()
        {
            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _isShowTutBar = false;

                Resume();
            }
        }

        /// <summary>
        /// True while this game's flag is 0 or absent. A stored value other than 0 or 1 makes both
        /// this method and IsTutorialComplete return false. Both need _currentGameInfo to be set.
        /// </summary>
        public bool CheckTutorial()
        {
            return PlayerPrefs.GetInt("BigTimeInGameTutorial" + _currentGameInfo.IdAsString, 0) == 0;
        }

        public bool IsTutorialComplete()
        {
            return PlayerPrefs.GetInt("BigTimeInGameTutorial" + _currentGameInfo.IdAsString, 0) == 1;
        }

        public bool IsTutorialReady()
        {
            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                return _gameScene.IsTutorialReady;
            }

            return false;
        }

        /// <summary>
        /// Inside a game this asks the current scene component, _scene and not _gameScene, to run
        /// its first-time tutorial check. Anywhere else it switches to the main scene.
        /// </summary>
        public void CheckFirstTimeTutorial()
        {
            if (_currentscene == SCENE.GAME && _gameScene != null)
            {
                _scene.CheckFirstTimeTutorial();
            }
            else
            {
                SwitchScene(SCENE.MAIN);
            }
        }
        #endregion

        /// <summary>
        /// Forwards to both scene components, skipping whichever is null.
        /// </summary>
        public void CleanupEvents()
        {
            if (_scene != null)
            {
                _scene.CleanupEvents();
            }

            if (_gameScene != null)
            {
                _gameScene.CleanupEvents();
            }
        }

        /// <summary>
        /// Does nothing when _challenges is null, including leaving _isSetChallenge unchanged.
        /// Otherwise it leaves an empty dictionary rather than null and marks the challenges as not
        /// set.
        /// </summary>
        public void ClearChallenge()
        {
            if (_challenges != null)
            {
                _challenges.Clear();
                _challenges = null;
                _isSetChallenge = false;
                _challenges = new Dictionary<string, int>();
            }
        }

        /// <summary>
        /// Resets the user's data through NetworkCommunication, then writes the current version and
        /// the unlock flags for five games back to PlayerPrefs.
        /// </summary>
        public void ClearAllCache()
        {
            NetworkCommunication.Instance.ResetAllData(true);

            PlayerPrefs.SetString("BigTimeCurrentVersion", "3.2.3");
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.KineticConsole.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.GustyGrove.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.BeamingBoxes.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.RoverRanger.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.GalacticGateways.ToString(), 1);
        }

        /// <summary>
        /// Records that bundles are loaded and runs callback at once, within this same call.
        /// </summary>
        public void InitAssetBundle(int version = 0, System.Action callback = null)
        {
            PlayerPrefs.SetInt("BigTimeBundleLoaded", 1);

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Rebuilds _challenges from scratch. A non-empty argument is copied entry by entry.
        /// Otherwise every ticket event whose key contains "-Challenge" is seeded with a count of
        /// 0. Either way _isSetChallenge becomes true, so on a single-game platform shared counts
        /// are merged in and the star display is refreshed.
        /// </summary>
        public void SetChallenge(Dictionary<string, int> challenges)
        {
            _challenges = new Dictionary<string, int>();

            if (challenges != null && challenges.Count > 0)
            {
                foreach (KeyValuePair<string, int> pair in challenges)
                {
                    _challenges.Add(pair.Key, pair.Value);
                }
                _isSetChallenge = true;
            }
            else
            {
                // Copying from another dictionary cannot produce duplicate keys, and
                // TicketEvent.Events is itself keyed uniquely, so these Add calls do not meet
                // existing keys in the fresh dictionary.
                foreach (KeyValuePair<string, long> pair in TicketEvent.Events)
                {
                    if (pair.Key.IndexOf("-Challenge") != -1)
                    {
                        _challenges.Add(pair.Key, 0);
                    }
                }

                _isSetChallenge = true;
            }

            if (_isSetChallenge && ExclusiveConstants.SINGLE_GAME_PLATFORM)
            {
                UpdateChallengesWithSharedKey();
                Instance.UpdateChallengeStars();
            }
        }

        /// <summary>
        /// When a shared key is in use, raises each local count to the shared user's count for the
        /// same key, keeping the higher of the two. For example, local 2 and shared 3 gives 3,
        /// while local 4 and shared 1 stays 4. Shared keys missing from _challenges are skipped,
        /// and nothing happens if either dictionary or the user is null.
        /// </summary>
        public void UpdateChallengesWithSharedKey()
        {
            if (PlatformSharedDataManager.Instance.UsingSharedKey)
            {
                SharedAppData user = PlatformSharedDataManager.Instance.GetUserWithUserID(NetworkID.UserID);

                if (user != null)
                {
                    Dictionary<string, int> challenges = user.GetUserChallengesData();

                    if (challenges != null && _challenges != null)
                    {
                        foreach (KeyValuePair<string, int> pair in challenges)
                        {
                            if (_challenges.ContainsKey(pair.Key))
                            {
                                if (_challenges[pair.Key] < challenges[pair.Key])
                                {
                                    _challenges[pair.Key] = challenges[pair.Key];
                                }
                            }
                        }
                    }
                }
            }
        }
        #region Async Load Scene
        /// <summary>
        /// Every game-flow wrapper here resets the tutorial step and the game-over flag before
        /// delegating. That way the next round starts the tutorial at step 0, and
        /// OnApplicationPause can auto-pause again.
        /// </summary>
        public void QuitGame()
        {
            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _gameScene.CallQuitGame();
        }

        public void Restart()
        {
            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _gameScene.CallRestartGame();
        }

        public void RetryLevel()
        {
            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _gameScene.CallRetryLevel();
        }

        public void ShowLevelScreen()
        {
            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _gameScene.CallLevelScreen();
        }

        public void NextLevel()
        {
            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _gameScene.CallNextLevel();
        }

        /// <summary>
        /// Returns without touching any state when CheatCatchManager rejects the version, so the
        /// game does not start.
        /// </summary>
        public void StartGame()
        {
            if (!CheatCatchManager.Instance.HasGoodVersion())
            {
                return;
            }

            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _gameScene.CallStartGame();
        }

        /// <summary>
        /// Pauses the game scene, then opens the pause panel or just hides the in-game UI. When the
        /// mini-game hides the platform visually, no panel is opened.
        /// </summary>
        public void Pause(bool isOpenPanel = true)
        {
            if (MiniGameProperties.Instance.HidePlatformVisually())
            {
                isOpenPanel = false;
            }

            _gameScene.PauseGame();

            if (isOpenPanel)
            {
                PanelManager.Instance.OpenPanel(PANEL.PAUSE);
            }
            else
            {
                if (_currentscene == SCENE.GAME && _gameScene != null)
                {
                    ForegroundManager.Instance.ingameUI.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the in-game UI only when no challenge overlay is up and the game has focus, then
        /// resumes the game scene.
        /// </summary>
        public void Resume()
        {
            if (_isShowChallenge)
            {
                ForegroundManager.Instance.ingameUI.gameObject.SetActive(false);
            }
            else
            {
                if (GameIsTheFocus)
                {
                    ForegroundManager.Instance.ingameUI.gameObject.SetActive(true);
                }
            }

            _gameScene.ResumeGame();
        }

        /// <summary>
        /// Opens the highscore panel only when the mini-game hides the platform visually. Otherwise
        /// it does nothing.
        /// </summary>
        public void GoToHighscorePanel()
        {

            if (MiniGameProperties.Instance.HidePlatformVisually())
            {
                PanelManager.Instance.OpenPanel(PANEL.HIGHSCORE);
                return;
            }
        }

        /// <summary>
        /// Handles the end of a round. It records the decrypted score, opens the game-over panel
        /// and pauses the game. It updates the offline high score, stores the encrypted score, then
        /// checks the score against the current challenge target. A met target credits tickets,
        /// raises the challenge count and defers the leaderboard until the end-game popup closes.
        /// Every other path goes straight to CallLeaderboard.
        /// </summary>
        public void GameOver(EncryptedGameVariable encryptedScore, int curChallengeScore = 0)
        {
            ScoreManager.Instance.LastScore = encryptedScore.GetDecryptedInt;

            long finalScore = 0;
            PanelManager.Instance.OpenPanel(PANEL.GAMEOVER);

            _gameScene.PauseGame();

            finalScore = ScoreManager.Instance.LastScore;
            // The offline high score is updated only when this game already has an entry and the
            // new score beats it, for example an old 120 and a final 150 saves 150. No new entry
            // is created here.
            if (OfflineCache.Instance.Data.HiScores != null && OfflineCache.Instance.Data.HiScores.Count > 0)
            {
                if (OfflineCache.Instance.Data.HiScores.ContainsKey(gameInfo.IdAsString))
                {
                    long oldhiscore = OfflineCache.Instance.Data.HiScores[gameInfo.IdAsString];
                    if (finalScore > oldhiscore)
                    {
                        OfflineCache.Instance.Data.HiScores[gameInfo.IdAsString] = finalScore;
                        OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
                    }
                }
            }

            // Kept in encrypted form so the EndScore getter can hand it out.
            _endScore = Encryption.Encrypt("ENCRYPTION_DATA_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER", finalScore);
            // Unregistered users and the first-time tutorial skip challenges entirely.
            if (NetworkCommunication.Instance.registered && !Constants.IS_FIRST_TIME_TUTORIAL)
            {
                long numScore = GetChallengeNum();

                // int.MaxValue is the marker GetChallengeNum returns once a game's challenges are
                // all done.
                if (numScore >= int.MaxValue)
                {
                    CallLeaderboard();
                }
                else
                {
                    string ticketName = string.Empty;
                    long score = 0;

                    // In achievement-style challenges the caller's challenge score is compared
                    // against the target instead of the final score.
                    if (MiniGameProperties.Instance.ChallengeIsAchievement())
                    {
                        score = curChallengeScore;
                    }
                    else
                    {
                        score = finalScore;
                    }

                    // The check uses >=, so meeting the target exactly counts. For example,
                    // BeamingBoxes with 2 completed challenges has a target of 10 + 2 × 10 = 30,
                    // so a score of 30 qualifies.
                    if (score >= numScore)
                    {
                        // These ticket keys must match the ones in GetChallengeNum,
                        // GetChallengeTimes and CompleteChallenge. A game id with no case here
                        // goes to the leaderboard with no credit.
                        switch (gameInfo.Id)
                        {
                            case GameId.BeamingBoxes: ticketName = "CrazyCrane-Challenge"; break;
                            case GameId.BubblingAbyss: ticketName = "eid_1969-Challenge"; break;
                            case GameId.RalteVel: ticketName = "RalteVel-Challenge"; break;
                            case GameId.GustyGrove: ticketName = "GustyGrove-Challenge"; break;
                            case GameId.KineticConsole: ticketName = "PipeStripes-Challenge"; break;
                            case GameId.ChronoCombine: ticketName = "ChronoCombine-Challenge"; break;
                            case GameId.CreationStation: ticketName = "CreationStation-Challenge"; break;
                            case GameId.GalacticGateways: ticketName = "GalacticGateways-Challenge"; break;
                            case GameId.RoverRanger: ticketName = "RoverRanger-Challenge"; break;
                            case GameId.SimpleStrider: ticketName = "SimpleStrider-Challenge"; break;
                            case GameId.OuterOrbit: ticketName = "OuterOrbit-Challenge"; break;
                            case GameId.TerraRova: ticketName = "TerraRova-Challenge"; break;
                            case GameId.ThrustVector: ticketName = "ThrustVector-Challenge"; break;
                            case GameId.TotalRecall: ticketName = "TotalRecall-Challenge"; break;
                            case GameId.DepthDodge: ticketName = "DepthDodge-Challenge"; break;
                            case GameId.MiniGame: ticketName = "GameDaringDescent-Challenge"; break;
                            default: CallLeaderboard(); return;
                        }

                        ScoreManager.Instance.QueueCredit(gameInfo.IdAsString, ticketName, score, GamePlayTracker.Instance.GamePlayID, GamePlayTracker.Instance.GamePlayTime, GamePlayTracker.Instance.CharacterID, false, false);

                        // Raising the count moves the next target on, in the example above from 30
                        // to 40.
                        CompleteChallenge();
                        // CallLeaderboard removes itself from onPopupClosed first thing, so each
                        // subscription runs it once.
                        ShowEndGamePopup.onPopupClosed += CallLeaderboard;

                        Gameover gameOverInstance = _gameScene.gameoverPanel;
                        if (gameOverInstance != null)
                        {
                            // Read after CompleteChallenge, so it is the new target. When the
                            // count has reached MAX_CHALLENGE the marker value shows the final
                            // message instead of a number.
                            int nextChallengeScore = GetChallengeNum();

                            if (nextChallengeScore >= int.MaxValue)
                            {
                                gameOverInstance.ShowChallenge(new string[] { "YOU", "ARE", "AWESOME!" });
                            }
                            else
                            {
                                gameOverInstance.ShowChallenge(new string[] { "Next Bonus", "@", Conversion.AddCommas(nextChallengeScore) });
                            }
                        }
                    }
                    else
                    {
                        CallLeaderboard();
                    }
                }
            }
            else
            {
                CallLeaderboard();
            }
        }
        #endregion

        /// <summary>
        /// Offline players stored as Facebook users but not logged into Facebook are sent to a
        /// Facebook login after the connection check instead of to the leaderboard. Everyone else
        /// goes on to CallGameOver.
        /// </summary>
        private void CallLeaderboard()
        {
            ShowEndGamePopup.onPopupClosed -= CallLeaderboard;

            if (!NetworkListener.Instance.AbleToConnectWithNetwork(false) && PlayerPrefs.GetInt("BigTimeFacebookUser") == 1 && !FB.IsLoggedIn)
            {
                NetworkCommunication.Instance.CheckConnectionWithCallback(() =>
                {
                    LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, false);

                }, 1f);
            }
            else
            {
                CallGameOver();
            }
        }

        /// <summary>
        /// A player profile with a name gets the leaderboard and best-score update. Without a name
        /// the panel is put into its failed state.
        /// </summary>
        private void CallGameOver()
        {
            if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty)
            {
                _gameScene.gameoverPanel.CallLeaderBoard();
                _gameScene.gameoverPanel.UpdateBestScore();
            }
            else
            {
                _gameScene.gameoverPanel.OnLeaderFailed();
            }
        }

        /// <summary>
        /// Returns the smaller of the player's challenge ticket amount and this game's ticket event
        /// value. When no event exists for the key, the cap is 2500. For example, an amount of 3000
        /// against an event value of 1000 returns 1000, and against no event returns 2500. A game
        /// id with no case leaves the key empty and so uses the 2500 cap unless an event has an
        /// empty key.
        /// </summary>
        public long GetChallengeTickets()
        {
            string ticketName = string.Empty;

            switch (_currentGameInfo.Id)
            {
                case GameId.RoverRanger: ticketName = "RoverRanger-Challenge"; break;
                case GameId.GustyGrove: ticketName = "GustyGrove-Challenge"; break;
                case GameId.GalacticGateways: ticketName = "GalacticGateways-Challenge"; break;
                case GameId.BeamingBoxes: ticketName = "CrazyCrane-Challenge"; break;
                case GameId.KineticConsole: ticketName = "PipeStripes-Challenge"; break;
                case GameId.SimpleStrider: ticketName = "SimpleStrider-Challenge"; break;
                case GameId.ChronoCombine: ticketName = "ChronoCombine-Challenge"; break;
                case GameId.RalteVel: ticketName = "RalteVel-Challenge"; break;
                case GameId.BubblingAbyss: ticketName = "eid_1969-Challenge"; break;
                case GameId.CreationStation: ticketName = "CreationStation-Challenge"; break;
                case GameId.TerraRova: ticketName = "TerraRova-Challenge"; break;
                case GameId.OuterOrbit: ticketName = "OuterOrbit-Challenge"; break;
                case GameId.DepthDodge: ticketName = "DepthDodge-Challenge"; break;
                case GameId.TotalRecall: ticketName = "TotalRecall-Challenge"; break;
                case GameId.ThrustVector: ticketName = "ThrustVector-Challenge"; break;
                case GameId.MiniGame: ticketName = "GameDaringDescent-Challenge"; break;
            }

            if (TicketEvent.Events.ContainsKey(ticketName))
            {
                if (CheatCatchManager.Instance.ChallengeTicketAmount < TicketEvent.Events[ticketName])
                {
                    return CheatCatchManager.Instance.ChallengeTicketAmount;
                }
                else
                {
                    return TicketEvent.Events[ticketName];
                }
            }
            else
            {
                if (CheatCatchManager.Instance.ChallengeTicketAmount < 2500L)
                {
                    return CheatCatchManager.Instance.ChallengeTicketAmount;
                }
                else
                {
                    return 2500L;
                }
            }
        }

        /// <summary>
        /// Returns the completed count for gameId, capped at MAX_CHALLENGE. For example, a count of
        /// 7 with a cap of 5 returns 5. It returns 0 when _challenges is null or gameId has no
        /// case. Each mapped key must already be in _challenges, or the Dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        public int GetChallengeTimes(GameId gameId)
        {
            int numTimes = 0;

            if (_challenges == null)
            {
                return numTimes;
            }

            switch (gameId)
            {
                case GameId.RoverRanger: numTimes = _challenges["RoverRanger-Challenge"]; break;
                case GameId.GustyGrove: numTimes = _challenges["GustyGrove-Challenge"]; break;
                case GameId.GalacticGateways: numTimes = _challenges["GalacticGateways-Challenge"]; break;
                case GameId.BeamingBoxes: numTimes = _challenges["CrazyCrane-Challenge"]; break;
                case GameId.KineticConsole: numTimes = _challenges["PipeStripes-Challenge"]; break;
                case GameId.SimpleStrider: numTimes = _challenges["SimpleStrider-Challenge"]; break;
                case GameId.ChronoCombine: numTimes = _challenges["ChronoCombine-Challenge"]; break;
                case GameId.RalteVel: numTimes = _challenges["RalteVel-Challenge"]; break;
                case GameId.BubblingAbyss: numTimes = _challenges["eid_1969-Challenge"]; break;
                case GameId.CreationStation: numTimes = _challenges["CreationStation-Challenge"]; break;
                case GameId.TerraRova: numTimes = _challenges["TerraRova-Challenge"]; break;
                case GameId.OuterOrbit: numTimes = _challenges["OuterOrbit-Challenge"]; break;
                case GameId.DepthDodge: numTimes = _challenges["DepthDodge-Challenge"]; break;
                case GameId.TotalRecall: numTimes = _challenges["TotalRecall-Challenge"]; break;
                case GameId.ThrustVector: numTimes = _challenges["ThrustVector-Challenge"]; break;
                case GameId.MiniGame: numTimes = _challenges["GameDaringDescent-Challenge"]; break;
            }

            numTimes = Mathf.Min(numTimes, Constants.MAX_CHALLENGE);

            return numTimes;
        }

        /// <summary>
        /// Returns the score needed for the current game's next challenge: a per-game base plus the
        /// completed count times the same step, with a step of 10, 20 or 25 depending on the game.
        /// It returns int.MaxValue once the count reaches MAX_CHALLENGE, and 0 when _challenges is
        /// null or the game has no case. As with GetChallengeTimes, the game's key must be present.
        /// </summary>
        public int GetChallengeNum()
        {
            int total = 0;

            if (_challenges == null)
            {
                return total;
            }

            switch (_currentGameInfo.Id)
            {
                case GameId.RoverRanger:
                    if (_challenges["RoverRanger-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        // For example, 2 completed RoverRanger challenges give 25 + 2 × 25 = 75.
                        total = 25 + (_challenges["RoverRanger-Challenge"] * 25);
                    }
                    break;
                case GameId.GustyGrove:
                    if (_challenges["GustyGrove-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 25 + (_challenges["GustyGrove-Challenge"] * 25);
                    }
                    break;
                case GameId.MiniGame:

                    // When the mini-game supplies its own target list, the completed count 0 to 4
                    // picks the entry at that index, so the list needs more entries than the
                    // highest count that reaches it. A count from 5 up to below MAX_CHALLENGE
                    // matches no branch and leaves total at 0.
                    int[] specialChallenges = MiniGameProperties.Instance.SpecialChallengeNums();

                    if (specialChallenges != null && specialChallenges.Length > 0)
                    {
                        if (_challenges["GameDaringDescent-Challenge"] >= Constants.MAX_CHALLENGE)
                        {
                            total = int.MaxValue;
                        }
                        else if (_challenges["GameDaringDescent-Challenge"] == 0)
                        {
                            total = specialChallenges[0];
                        }
                        else if (_challenges["GameDaringDescent-Challenge"] == 1)
                        {
                            total = specialChallenges[1];
                        }
                        else if (_challenges["GameDaringDescent-Challenge"] == 2)
                        {
                            total = specialChallenges[2];
                        }
                        else if (_challenges["GameDaringDescent-Challenge"] == 3)
                        {
                            total = specialChallenges[3];
                        }
                        else if (_challenges["GameDaringDescent-Challenge"] == 4)
                        {
                            total = specialChallenges[4];
                        }
                    }
                    else
                    {
                        if (_challenges["GameDaringDescent-Challenge"] >= Constants.MAX_CHALLENGE)
                        {
                            total = int.MaxValue;
                        }
                        else
                        {
                            // Without a special list, targets follow the mini-game constants. For
                            // example, a first target of 100 with an increase of 50 and one
                            // completed challenge gives 150.
                            total = ExclusiveConstants.MINIGAME_FIRST_CHALLENGE + (_challenges["GameDaringDescent-Challenge"] * ExclusiveConstants.MINIGAME_CHALLENGE_INCREASE_BY);
                        }
                    }
                    break;
                case GameId.GalacticGateways:
                    if (_challenges["GalacticGateways-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 25 + (_challenges["GalacticGateways-Challenge"] * 25);
                    }
                    break;
                case GameId.BeamingBoxes:
                    if (_challenges["CrazyCrane-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        // Games in the 10-point group: 0 completed gives 10, 3 completed gives 40.
                        total = 10 + (_challenges["CrazyCrane-Challenge"] * 10);
                    }
                    break;
                case GameId.KineticConsole:
                    if (_challenges["PipeStripes-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 10 + (_challenges["PipeStripes-Challenge"] * 10);
                    }
                    break;
                case GameId.SimpleStrider:
                    if (_challenges["SimpleStrider-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 20 + (_challenges["SimpleStrider-Challenge"] * 20);
                    }
                    break;
                case GameId.ChronoCombine:
                    if (_challenges["ChronoCombine-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 10 + (_challenges["ChronoCombine-Challenge"] * 10);
                    }
                    break;
                case GameId.RalteVel:
                    if (_challenges["RalteVel-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 20 + (_challenges["RalteVel-Challenge"] * 20);
                    }
                    break;
                case GameId.BubblingAbyss:
                    if (_challenges["eid_1969-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 25 + (_challenges["eid_1969-Challenge"] * 25);
                    }
                    break;
                case GameId.CreationStation:
                    if (_challenges["CreationStation-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 25 + (_challenges["CreationStation-Challenge"] * 25);
                    }

                    break;
                case GameId.TerraRova:
                    if (_challenges["TerraRova-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 20 + (_challenges["TerraRova-Challenge"] * 20);
                    }

                    break;
                case GameId.OuterOrbit:
                    if (_challenges["OuterOrbit-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 20 + (_challenges["OuterOrbit-Challenge"] * 20);
                    }

                    break;

                case GameId.DepthDodge:
                    if (_challenges["DepthDodge-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 20 + (_challenges["DepthDodge-Challenge"] * 20);
                    }
                    break;
                case GameId.TotalRecall:
                    if (_challenges["TotalRecall-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 10 + (_challenges["TotalRecall-Challenge"] * 10);
                    }
                    break;
                case GameId.ThrustVector:

                    if (_challenges["ThrustVector-Challenge"] >= Constants.MAX_CHALLENGE)
                    {
                        total = int.MaxValue;
                    }
                    else
                    {
                        total = 20 + (_challenges["ThrustVector-Challenge"] * 20);
                    }
                    break;
            }

            return total;
        }

        /// <summary>
        /// Adds one to the current game's counter, then stores the dictionary in the offline cache
        /// and saves it. It does nothing at all, not even the sound, when there are no challenges.
        /// </summary>
        public void CompleteChallenge()
        {
            if (_challenges == null || _challenges.Count == 0)
            {
                return;
            }

            // The sound plays before the switch, so a game id with no case still plays it but
            // raises no counter.
            AudioManager.Play("Audio/SFX/Shell/Challenge complete", SoundType.SFX, 1f, null, false, false, false, 2f, 2f, 1f);

            switch (_currentGameInfo.Id)
            {
                case GameId.BubblingAbyss: _challenges["eid_1969-Challenge"] += 1; break;
                case GameId.BeamingBoxes: _challenges["CrazyCrane-Challenge"] += 1; break;
                case GameId.GustyGrove: _challenges["GustyGrove-Challenge"] += 1; break;
                case GameId.KineticConsole: _challenges["PipeStripes-Challenge"] += 1; break;
                case GameId.RalteVel: _challenges["RalteVel-Challenge"] += 1; break;
                case GameId.ChronoCombine: _challenges["ChronoCombine-Challenge"] += 1; break;
                case GameId.CreationStation: _challenges["CreationStation-Challenge"] += 1; break;
                case GameId.GalacticGateways: _challenges["GalacticGateways-Challenge"] += 1; break;
                case GameId.RoverRanger: _challenges["RoverRanger-Challenge"] += 1; break;
                case GameId.SimpleStrider: _challenges["SimpleStrider-Challenge"] += 1; break;
                case GameId.DepthDodge: _challenges["DepthDodge-Challenge"] += 1; break;
                case GameId.OuterOrbit: _challenges["OuterOrbit-Challenge"] += 1; break;
                case GameId.TerraRova: _challenges["TerraRova-Challenge"] += 1; break;
                case GameId.ThrustVector: _challenges["ThrustVector-Challenge"] += 1; break;
                case GameId.TotalRecall: _challenges["TotalRecall-Challenge"] += 1; break;
                case GameId.MiniGame: _challenges["GameDaringDescent-Challenge"] += 1; break;
            }

            OfflineCache.Instance.Data.Challenges = _challenges;

            OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
        }

        #region Switching Scene
        /// <summary>
        /// Unloads the current game's bundle, takes the game from gameToLoad, restarts the tutorial
        /// at step 0, then runs the normal switch.
        /// </summary>
        public void SwitchScene(SCENE toScene, GameId gameId)
        {
            UnloadAssetBundle(true);
            _currentGameInfo = gameToLoad;
            _tutorialStep = 0;
            SwitchScene(toScene);
        }

        /// <summary>
        /// StopAllCoroutines cancels every coroutine on this component, including a previous
        /// switch's UI load and any tutorial wait. Leaving a game also clears the game-over flag,
        /// blurs the game and stops play tracking. The actual load waits until PanelManager has
        /// closed the current panel.
        /// </summary>
        public void SwitchScene(SCENE toScene, PANEL toPanel = PANEL.NONE)
        {
            StopAllCoroutines();
            _toPanel = toPanel;
            _toScene = toScene;

            if (_currentscene == SCENE.GAME)
            {
                _gameIsAlreadyOver = false;
                BlurGame();

                GamePlayTracker.Instance.StopTrackingGame();
            }

            PanelManager.Instance.CloseCurrentPanel(() =>
            {
                LoadNewLevel();
            });
        }

        private void LoadNewLevelFromBundle()
        {
            switch (_toScene)
            {
                case SCENE.DAILY:
                    _waitForFbPopup = false;
                    FacebookManager.IsInviteDone = true;
                    Destroy(_scene);
                    LoadIntroAsset();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Resets the Facebook wait flags, destroys the current scene component, then loads the UI
        /// for _toScene. Targets other than MAIN, GAME and DAILY only destroy the scene component
        /// and keep _currentscene.
        /// </summary>
        private void LoadNewLevel()
        {
            _waitForFbPopup = false;
            FacebookManager.IsInviteDone = true;
            Destroy(_scene);

            switch (_toScene)
            {
                case SCENE.MAIN:
                    // Leaving the intro loads the main UI and also loads the mini-game scene
                    // additively.
                    if (_currentscene == SCENE.INTRO)
                    {
                        LoadUIAsync("Main", SCENE.INTRO);
                        LoadMiniGameSceneAsync();
                    }
                    else
                    {
                        // Refreshes user info from the server on every fourth return to the main
                        // menu from somewhere other than the intro. The counter goes 0 to 1, 1 to
                        // 2, 2 to 3, and at 3 it resets and syncs. The request is sent only when
                        // ads are loaded, but the counter resets either way.
                        if (_countToSync >= SYNC_COUNT)
                        {
                            _countToSync = 0;
                            PlatformDebugConsole.Print("SYNC", false);

                            if (AdMediator.Instance.IsAdsLoaded)
                            {
                                NetworkCommunication.Instance.GetUserInfo();
                            }
                        }
                        else
                        {
                            _countToSync++;
                        }

                        // Sets the charity status back to null, its default as a nullable value.
                        Constants.CHARITY_STATUS = default(CharityStatus?);
                        Resources.UnloadUnusedAssets();
                        // StartCoroutine runs WaitForLoadUIAsync at once up to its first yield,
                        // while _currentscene still holds the old scene. That is why the old scene
                        // goes in as fromScene. The assignment after the switch happens before the
                        // coroutine resumes, and the resumed part reads _currentscene to choose
                        // the new scene component.
                        LoadUIAsync("Main", _currentscene);
                    }
                    _currentscene = _toScene;
                    break;
                case SCENE.GAME:
                    Resources.UnloadUnusedAssets();
                    LoadUIAsync("Game", _currentscene);
                    _currentscene = _toScene;
                    break;
                case SCENE.DAILY:
                    Resources.UnloadUnusedAssets();
                    LoadUIAsync("DailyBonus", _currentscene);
                    _currentscene = _toScene;
                    break;
            }
        }

        /// <summary>
        /// Simply switches to the main scene with no target panel.
        /// </summary>
        public void LoadIntroAsset()
        {
            Instance.SwitchScene(SCENE.MAIN, PANEL.NONE);
        }

        private IEnumerator DownloadIntroProgress()
        {
            yield return null;
        }

        /// <summary>
        /// Only starts WaitForLoadUIAsync for the given UI name and source scene.
        /// </summary>
        public void LoadUIAsync(string name, SCENE fromScene, bool showBackDrop = true)
        {
            StartCoroutine(WaitForLoadUIAsync(name, fromScene));
        }
        public void LoadMiniGameSceneAsync()
        {

            StartCoroutine(WaitForLoadMiniGameSceneAsync());
        }
        public IEnumerator LoadDialogBundleWithCache<T>(string name) where T : UnityEngine.Object
        {
            yield return null;
        }

        /// <summary>
        /// Uses the stored bundle version, or BUNDLE_VERSION when none is stored, and waits until
        /// AssetBundleManager has loaded the named object from the current game's bundle.
        /// </summary>
        public IEnumerator LoadBundleWithCache<T>(string name) where T : UnityEngine.Object
        {
            int version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
            yield return StartCoroutine(AssetBundleManager.LoadObject<T>(_currentGameInfo, version, name));
        }

        /// <summary>
        /// Acts only when a bundle is held. It unloads it through AssetBundleManager, drops the
        /// failure handler added by the retry path and clears the reference.
        /// </summary>
        public void UnloadAssetBundle(bool allObjects = true)
        {
            int version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);

            if (_assetBundle != null)
            {
                AssetBundleManager.Unload(_currentGameInfo, version, true);
                AssetBundleManager.OnFailed -= FailedLoadBundle;
                _assetBundle = null;
            }
        }

        public void UnloadIntroAssetBundle(bool allObjects = true)
        {

        }

        /// <summary>
        /// The part before the first yield runs as soon as LoadUIAsync is called and switches the
        /// UI roots. After one frame, and after any Facebook invite wait, it adds the scene
        /// component that matches the now-updated _currentscene. For Game it tells the existing
        /// game scene to start playing.
        /// </summary>
        private IEnumerator WaitForLoadUIAsync(string name, SCENE fromScene)
        {
            _isBundleLoading = false;

            if (name == "Main")
            {
                if (fromScene == SCENE.DAILY)
                {
                    // DailyBonusScene was instantiated when the daily scene was entered, and this
                    // is where it is removed.
                    DailyBonusScene.SetActive(false);
                    Destroy(DailyBonusScene);
                }

                if (!MainUIScene.activeSelf)
                {
                    MainUIScene.SetActive(true);
                }

                if (fromScene == SCENE.INTRO)
                {
                    IntroUIScene.SetActive(false);
                }
            }
            else if (name == "Game")
            {
                UnBlurGame();
            }
            else if (name == "DailyBonus")
            {
                if (GameUIScene != null)
                {
                    GameUIScene.SetActive(false);
                }

                MainUIScene.SetActive(false);
                IntroUIScene.SetActive(false);

                // A fresh copy of the prefab is made on each visit to the daily scene.
                DailyBonusScene = Instantiate(DailyBonusScenePrefab);
                DailyBonusScene.SetActive(true);
            }

            yield return null;

            // Holds the scene setup until FacebookManager reports the invite as done, checking
            // once per frame.
            if (_waitForFbPopup)
            {
                while (!FacebookManager.IsInviteDone)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            Resources.UnloadUnusedAssets();
            _scene = null;

            if (_currentscene == SCENE.MAIN)
            {
                UnloadIntroAssetBundle(true);
                // MainScene receives the panel requested in SwitchScene so it can open it once
                // ready, for example the invite panel from OnAlert.
                _scene = gameObject.AddComponent<MainScene>();
                (_scene as MainScene).toPanel = _toPanel;
            }
            else if (name == "Game")
            {
                // The game scene must already exist here. SwitchingToPanel creates it while the
                // player is in the main scene.
                _gameScene.StartPlaying();
            }
            else if (_currentscene == SCENE.DAILY)
            {
                // Entering the daily scene removes the game scene component. The next
                // SwitchingToPanel call from the main scene creates a new one.
                Destroy(gameObject.GetComponent<PlatformGameScene>());
                _gameScene = null;
                _scene = gameObject.AddComponent<DailyScene>();
            }
        }

        /// <summary>
        /// Waits a single frame when the mini-game data is not loaded yet. Then, if the mini-game
        /// names a scene, it loads that scene additively so it sits alongside this persistent
        /// object and the UI.
        /// </summary>
        private IEnumerator WaitForLoadMiniGameSceneAsync()
        {
            if (!MiniGameProperties.Instance.DataLoaded)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(MiniGameProperties.Instance.GameScene()))
            {
                AsyncOperation asyncScene = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(MiniGameProperties.Instance.GameScene(), LoadSceneMode.Additive);

                yield return asyncScene;
            }
        }
        #endregion

        #region Asset Bundle
        /// <summary>
        /// Polls bundle progress every frame while loading in the intro scene. LoadAssetBundles
        /// clears the loading flag before running its callback, so the switch to main is requested
        /// once.
        /// </summary>
        private void Update()
        {
            if (_isBundleLoading && _currentscene == SCENE.INTRO)
            {
                LoadAssetBundles(() =>
                {
                    Instance.SwitchScene(SCENE.MAIN, PANEL.NONE);
                });
            }
        }

        /// <summary>
        /// At full progress it hides the progress display, marks assets as loaded and runs
        /// callback. Partial progress updates either the progress bar or the ForegroundManager
        /// loader. At 0 it does nothing.
        /// </summary>
        private void LoadAssetBundles(System.Action callback = null)
        {
            if (AssetBundleManager.LoaderProgress >= 1f)
            {
                _isBundleLoading = false;

                if (progressBar != null)
                {
                    progressBar.gameObject.SetActive(false);
                }
                else
                {
                    ForegroundManager.Instance.UpdateLoaderProgress(1f);
                }

                _isAssetsLoaded = true;

                if (callback != null)
                {
                    callback();
                }
            }
            else if (AssetBundleManager.LoaderProgress > 0)
            {
                if (progressBar != null)
                {
                    if (!progressBar.gameObject.activeSelf)
                    {
                        progressBar.gameObject.SetActive(true);
                    }
                    progressBar.UpdateProgress(AssetBundleManager.LoaderProgress);
                }
                else
                {
                    ForegroundManager.Instance.UpdateLoaderProgress(AssetBundleManager.LoaderProgress);
                }
            }
        }

        /// <summary>
        /// Cancels any running download, releases the bundle and the scene component, then asks the
        /// player to try again or cancel. Try again shows the loader, reuses a bundle the manager
        /// already has or starts a new download, and sets the loading flag so Update polls
        /// progress. Cancel returns to the main scene's game selection.
        /// </summary>
        private void FailedLoadBundle()
        {
            //Download Again
            if (_downloadRoutine != null)
            {
                StopCoroutine(_downloadRoutine);
                _downloadRoutine = null;
            }
            _isBundleLoading = false;
            UnloadAssetBundle(true);
            Resources.UnloadUnusedAssets();
            _scene = null;

            string body = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Text.LoadingFailed");
            string header = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Header.LoadingFailed");
            string tryAgainLabel = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.TryAgain");
            string cancelLabel = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Cancel");

            ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG,
                                                       body, header, tryAgainLabel, cancelLabel,
                                                        (obj) =>
                                                        {
                                                            ForegroundManager.Instance.ShowLoader(true, false);
                                                            int version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
                                                            _assetBundle = AssetBundleManager.GetAssetBundle(_currentGameInfo, version);
                                                            // Removing before adding leaves exactly one
                                                            // subscription, however often the player retries.
                                                            AssetBundleManager.OnFailed -= FailedLoadBundle;
                                                            AssetBundleManager.OnFailed += FailedLoadBundle;

                                                            if (_assetBundle == null)
                                                            {
                                                                _downloadRoutine = StartCoroutine(DownloadProgress());
                                                            }
                                                            _isBundleLoading = true;
                                                        }, (obj) =>
                                                        {
                                                            SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
                                                        }, TextAnchor.UpperCenter);
        }

        /// <summary>
        /// Downloads the current game's bundle at the stored version, then takes the bundle from
        /// the manager and marks that game as unlocked.
        /// </summary>
        private IEnumerator DownloadProgress()
        {
            int version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
            yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(_currentGameInfo, version));
            _assetBundle = AssetBundleManager.GetAssetBundle(_currentGameInfo, version);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + _currentGameInfo.IdAsString, 1);
        }
        #endregion

        /// <summary>
        /// Acts only in the main scene, and sets the game view up behind the panel being opened.
        /// Game-related panels show the game UI, make sure a game scene exists, pause it and
        /// refresh the stars. Login and registration panels show the game UI only when the
        /// mini-game loads at launch. Every other panel shows the game UI and refreshes the stars
        /// without pausing. Each group sets its own foreground fade level.
        /// </summary>
        public void SwitchingToPanel(PANEL newPanel)
        {
            if (_currentscene == SCENE.MAIN)
            {
                if (newPanel == PANEL.GAME_SELECTION ||
                    newPanel == PANEL.GAME_TITLE ||
                    newPanel == PANEL.PAUSE ||
                    newPanel == PANEL.LEADERBOARD ||
                    newPanel == PANEL.GAMEOVER ||
                    newPanel == PANEL.FIRST_TUTORIAL ||
                    newPanel == PANEL.TUTORIAL
                    )
                {
                    if (GameUIScene != null && !GameUIScene.activeSelf)
                    {
                        GameUIScene.SetActive(true);
                    }

                    if (_gameScene == null)
                    {
                        _gameScene = gameObject.AddComponent<PlatformGameScene>();
                    }

                    _gameScene.PauseGame();
                    UpdateChallengeStars();

                    // Game selection and the tutorial panels use no fade. The other game panels
                    // use 0.8.
                    if (newPanel == PANEL.GAME_SELECTION || newPanel == PANEL.FIRST_TUTORIAL || newPanel == PANEL.TUTORIAL)
                    {
                        _gameScene.ShowForegroundFade(0);
                    }
                    else
                    {
                        _gameScene.ShowForegroundFade(0.8f);
                    }
                }
                else if (newPanel == PANEL.LOGIN_CHOICE ||
                    newPanel == PANEL.REGISTER_EMAIL ||
                    newPanel == PANEL.LOGIN_EMAIL ||
                    newPanel == PANEL.FORGOT ||
                    newPanel == PANEL.TALNETRO_VORTEX ||
                    newPanel == PANEL.LOGIN_GUEST ||
                    newPanel == PANEL.REGISTER_CHOICE ||
                    newPanel == PANEL.GUEST_REGISTER_EMAIL ||
                    newPanel == PANEL.AGREEMENT)
                {
                    if (GameUIScene != null)
                    {
                        if (MiniGameProperties.Instance.LoadMiniGameAtLaunch())
                        {
                            GameUIScene.SetActive(true);
                        }
                        else
                        {
                            GameUIScene.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (GameUIScene != null && !GameUIScene.activeSelf)
                    {
                        GameUIScene.SetActive(true);
                    }

                    if (_gameScene == null)
                    {
                        _gameScene = gameObject.AddComponent<PlatformGameScene>();
                    }

                    UpdateChallengeStars();

                    if (_gameScene != null)
                    {
                        // Account, bank and similar full panels use no fade, settings-style
                        // overlays use 0.25, and any other panel uses 0.8.
                        if (newPanel == PANEL.ACCOUNT || newPanel == PANEL.WINNERS ||
                            newPanel == PANEL.INVITE_STATUS || newPanel == PANEL.INVITE_BUTTONS ||
                            newPanel == PANEL.CONTACT_LIST || newPanel == PANEL.BANK ||
                            newPanel == PANEL.LANGUAGE || newPanel == PANEL.FREE_STUFF)
                        {
                            _gameScene.ShowForegroundFade(0);
                        }
                        else if (newPanel == PANEL.WINNER || newPanel == PANEL.SETTINGS || newPanel == PANEL.INVITE_FRIENDS)
                        {
                            _gameScene.ShowForegroundFade(0.25f);
                        }
                        else
                        {
                            _gameScene.ShowForegroundFade(0.8f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no game scene exists.
        /// </summary>
        public void UpdateChallengeStars()
        {
            if (_gameScene != null)
            {
                _gameScene.ShowStars(true);
            }
        }

        /// <summary>
        /// Blurs the mini-game view through its GameParentController. It is skipped when the game
        /// UI or that controller is missing.
        /// </summary>
        public void BlurGame()
        {
            if (GameUIScene != null)
            {
                GameParentController gpc = GameUIScene.gameObject.GetComponent<GameParentController>();

                if (gpc != null)
                {
                    gpc.Blur(0.3f);
                }
            }
        }

        /// <summary>
        /// Removes the blur in the same way. It is called when the Game UI loads.
        /// </summary>
        public void UnBlurGame()
        {
            if (GameUIScene != null)
            {
                GameParentController gpc = GameUIScene.gameObject.GetComponent<GameParentController>();

                if (gpc != null)
                {
                    gpc.UnBlur(0.5f);
                }
            }
        }

        /// <summary>
        /// Cleared by every game-flow wrapper and on leaving the game scene. While it is true,
        /// OnApplicationPause neither auto-pauses nor auto-resumes.
        /// </summary>
        private bool _gameIsAlreadyOver;
        public bool GameIsAlreadyOver
        {
            get
            {
                return _gameIsAlreadyOver;
            }
            set
            {
                _gameIsAlreadyOver = value;
            }
        }

        /// <summary>
        /// Decides whether an auto-pause opens the pause panel and whether Resume shows the in-game
        /// UI again.
        /// </summary>
        private bool _gameIsTheFocus;
        public bool GameIsTheFocus
        {
            get
            {
                return _gameIsTheFocus;
            }
            set
            {
                _gameIsTheFocus = value;
            }
        }

        /// <summary>
        /// Matches "slot" anywhere in the id string, ignoring case, so "Slot001" becomes "slot001"
        /// and gives true. It is false before Start has set the game info. Slot games are never
        /// auto-paused or auto-resumed.
        /// </summary>
        public bool IsSlot
        {
            get
            {
                if (_currentGameInfo != null)
                {
                    return _currentGameInfo.IdAsString.ToLower().IndexOf("slot") > -1;
                }

                return false;
            }
        }

        /// <summary>
        /// The number of non-intro returns to the main menu counted before LoadNewLevel syncs. With
        /// 3, the sync happens on every fourth return.
        /// </summary>
        private const int SYNC_COUNT = 3;
        private int _countToSync = 0;

        /// <summary>
        /// When true, WaitForLoadUIAsync waits for FacebookManager.IsInviteDone before adding the
        /// new scene component.
        /// </summary>
        private bool _waitForFbPopup = false;
    }
}
