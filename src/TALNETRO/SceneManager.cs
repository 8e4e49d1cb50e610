/*
 * Keeps one persistent component that moves the app between the intro, main, game and daily
 * scenes, and tracks per-game tutorial and challenge progress along the way. A scene change runs
 * SwitchScene, then the panel-close callback, then LoadNewLevel or LoadNewLevelFromBundle, then
 * LoadLevelAsync and WaitForLoadLevelAsync, which attaches the matching scene component to this
 * object. For games, Update then polls the asset bundle loader each frame until the game's bundle
 * is ready, adds the GameScene and fills the progress bar. _scene is shared by nearly every method
 * and is cast to GameScene only when _currentscene is GAME. Challenge counts live in _challenges,
 * keyed by challenge event names; GameOver turns them into target scores, credits reached targets
 * and saves the counts to the offline cache.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

namespace TALNETRO
{
    public class SceneManager : MonoBehaviour
    {
        /// <summary>
        /// Raised by FinishedStepTutorial while the step count has not passed maxTutorialStep; the
        /// bool passes the caller's showChallenge choice through to listeners.
        /// </summary>
        public static event Action <bool> onFinishedStepTutorial;
        /// <summary>
        /// Raised instead of onFinishedStepTutorial once the step count goes past maxTutorialStep.
        /// </summary>
        public static event Action <bool> onFinishedTutorial;

        /// <summary>
        /// LoadNewLevel counts returns to the main scene from any scene but the intro; when the
        /// counter has reached this value, the next return resets it and requests user info. From 0
        /// the counter goes to 1, 2 and 3, so every fourth return syncs.
        /// </summary>
        private const int SYNC_COUNT = 3;
        private static SceneManager _instance; 
        
        public ProgressLoader progressBar;
        public GameInfo[] gamesToLoad;
        public AssetInfo[] extraAssets;

        private SCENE _currentscene;
        /// <summary>
        /// Set by SwitchScene before the current panel closes. _currentscene is set to the same
        /// value right after the async load starts, so WaitForLoadLevelAsync already sees the new
        /// scene in _currentscene.
        /// </summary>
        private SCENE _toScene;
        /// <summary>
        /// Component for the active scene, added to this GameObject. It is destroyed and replaced
        /// on each scene change and is null between a finished load and the moment the next
        /// component is added.
        /// </summary>
        private Scene _scene;
        private GameInfo _currentGameInfo;
        /// <summary>
        /// Panel handed to MainScene once the main scene has loaded, which lets a caller land
        /// directly on a panel such as invite friends.
        /// </summary>
        private PANEL _toPanel;
        
        private string _webGLFingerPrint = string.Empty;

        private AssetBundle _assetBundle;
        /// <summary>
        /// Filled from extraAssets by AssetBundleManager.GetAssetBundles; the daily scene is read
        /// from index 1, so the daily path depends on at least two extra assets.
        /// </summary>
        private AssetBundle[] _introAssetBundle;

        // Variable for Challenges
        private Dictionary<string, int> _challenges;
        private bool _isSetChallenge = false;
        private bool _isShowChallenge = false;
        private bool _isShowTutBar = false;
        private string _endScore;

        private bool _isAssetsLoaded = false;
        /// <summary>
        /// While true, Update polls loader progress every frame; the load paths and
        /// FailedLoadBundle set and clear it.
        /// </summary>
        private bool _isBundleLoading = false;
        /// <summary>
        /// Marks the second loading phase in LoadMiniGameAssetBundle, after the GameScene has been
        /// added and the bar starts at 0.91.
        /// </summary>
        private bool _isWaitTime = false;
        /// <summary>
        /// Progress value shown by the loader during the second phase, from 0.91 up to 1.
        /// </summary>
        private float _percent = 0f;
        
        private AudioClip[] _gameAudioClips;
        private int _tutorialStep = 0;
        private int _maxTutorialStep = 0;
        /// <summary>
        /// Number of main-scene returns since the last sync, compared against SYNC_COUNT.
        /// </summary>
        private int _countToSync = 0;
        private bool _gameIsAlreadyOver = false;
        
        /// <summary>
        /// When true, WaitForLoadLevelAsync holds the new scene until FacebookManager.IsInviteDone
        /// becomes true. Both load paths set it to false before loading.
        /// </summary>
        private bool _waitForFbPopup = false;
        /// <summary>
        /// Handle to the running game-bundle download, kept so FailedLoadBundle can stop that exact
        /// coroutine.
        /// </summary>
        private Coroutine _downloadCoroutine;

        /// <summary>
        /// Count of loader completions seen in the second loading phase; each completion adds 0.03
        /// to the bar.
        /// </summary>
        private int _count = 0;
        /// <summary>
        /// True after a loader completion has been counted, and false again once the loader drops
        /// back to 0, so that each completion is counted only once.
        /// </summary>
        private bool _isUpdateCount;
        
        /// <summary>
        /// Lazy singleton: returns the cached instance, else the first SceneManager found in loaded
        /// scenes, else a new GameObject carrying a fresh component. Awake then keeps that object
        /// across scene loads.
        /// </summary>
        public static SceneManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(SceneManager)) as SceneManager;

                    if (_instance == null)
                    {
                        _instance = new GameObject("SceneManager").AddComponent<SceneManager>();
                    }
                }
                return _instance;
            }
        }

        public SCENE currentScene
        {
            get { return _currentscene; }
        }

        public SCENE toScene
        {
            get { return _toScene; }
        }

        public GameInfo gameInfo
        {
            get { return _currentGameInfo; }
        }

        public bool isSetChallenge
        {
            get { return _isSetChallenge; }
        }

        public bool isAssetsLoaded
        {
            get { return _isAssetsLoaded; }
        }

        #region - Facebook -
        
        public string WebGLFingerPrint
        { get { return _webGLFingerPrint; }}

        #endregion  - Facebook -

        /// <summary>
        /// Reads help text from the GameScene only while in the game scene, since _scene holds
        /// another component type elsewhere and the cast would fail.
        /// </summary>
        public string gameHelpData
        {
            get
            {
                if (_currentscene == SCENE.GAME)
                    return ((GameScene)_scene).helpData;
                else
                    return string.Empty;
            }
        }
        public int tutorialStep
        {
            get { return _tutorialStep; }
            set { this._tutorialStep = value; }
        }
        /// <summary>
        /// Recomputed from the GameScene on every read and cached in _maxTutorialStep; outside the
        /// game scene it reads as 0.
        /// </summary>
        public int maxTutorialStep
        {
            get
            {
                if (_currentscene == SCENE.GAME)
                    _maxTutorialStep = ((GameScene)_scene).maxHelpStep;
                else
                    _maxTutorialStep = 0;
                return _maxTutorialStep;
            }
        }
        public string EndScore
        {
            get { return _endScore; }
        }
        public AssetBundle currentAssetBundle
        {
            get { return this._assetBundle; }
        }
        public Dictionary<string, int> Challenges
        {
            get { return this._challenges; }
        }
        public bool isShowChallenge
        {
            get { return this._isShowChallenge; }
        }
        public bool isShowTutBar
        {
            get { return this._isShowTutBar; }
            set { this._isShowTutBar = value; }
        }
        /// <summary>
        /// Case-insensitive substring test on the game id's enum name; for example Slot001 gives
        /// "slot001", which contains "slot", so it is true. OnApplicationPause uses this to skip
        /// auto-pausing such games.
        /// </summary>
        public bool IsSlot
        {
            get {
                if (_currentGameInfo != null)
                    return _currentGameInfo.Id.ToString().ToLower().IndexOf("slot") > -1;
                return false;
            }
        }
        
        public bool GameIsAlreadyOver
        {
            get { return this._gameIsAlreadyOver; }
            set { this._gameIsAlreadyOver = value; }
        }
        
        // Enable events
        void OnEnable()
        {
            NativeManager.alertEvent += OnAlert;
        }

        void OnDisable()
        {
            NativeManager.alertEvent -= OnAlert;
        }

        /// <summary>
        /// Stores the string returned by MD5Core.GetHashString for key, which WebGLFingerPrint then
        /// exposes.
        /// </summary>
        void HandleSetFingerPrint(string key)
        {
            _webGLFingerPrint = MD5Core.GetHashString(key);
        }
        
        /// <summary>
        /// Handles answers to native alerts by id: id 0 records the rate prompt answer and opens
        /// the store page on accept, and id 1 records the invite prompt answer and opens the invite
        /// panel on accept. The answer is stored as 1 or 0 in PlayerPrefs, and any other id is
        /// ignored.
        /// </summary>
        void OnAlert(bool isSucceed, int id)
        {
            if (id == 0)
            {
                if (isSucceed)
                {
                    OpenAppStore.RateApp("BigTimeUserReview", "YOUR_APP_STORE_ID", "YOUR_ANDROID_PACKAGE_NAME");
                    PlayerPrefs.SetInt("BigTimeUserReview", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("BigTimeUserReview", 0);
                }
            }
            else if (id == 1)
            {
                if (isSucceed)
                {
                    // Outside the main scene, the panel cannot open directly, so the scene switch
                    // carries it through _toPanel to MainScene after loading.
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
        
        /// <summary>
        /// Runs before Start, so the first-login flag and localization are ready when Start sends
        /// analytics with the language code.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            
            // Check when game is reinstalled  
            if (PlayerPrefs.GetInt("SPECIAL VARIABLE FOR FIRST LOGIN", 0) == 0)
            {
                // The outer flag is written as 1 the first time this succeeds, so IsFirstLogin is
                // set at most once per stored PlayerPrefs, and only when no first-login date is
                // stored yet.
                if (!PlayerPrefs.HasKey("BigTimePlayerFirstLogInDate") || PlayerPrefs.GetString("BigTimePlayerFirstLogInDate", string.Empty) == string.Empty)
                {
                    Constants.IsFirstLogin = true;
                    PlayerPrefs.SetInt("SPECIAL VARIABLE FOR FIRST LOGIN", 1);
                }
            }
            
            LocalizationManager.Instance.Initialize();
        }
        
        /// <summary>
        /// Start runs as a coroutine: it sends launch analytics, waits one frame end, prepares
        /// caches and unlock flags, and finally attaches the IntroScene that begins the scene flow.
        /// </summary>
        IEnumerator Start()
        {
            Analytics.CustomEvent("Start Application", new Dictionary<string, object>() 
            { 
                { "Version", "3.2.3"},
                { "Language", LocalizationManager.Instance.LanguageCode},
                { "Bundle Version", Constants.BUNDLE_VERSION},
                { "Platform", Constants.PLATFORM}
            });
            
            if (Constants.IsFirstLogin)
                Analytics.CustomEvent("First Launch", new Dictionary<string, object>() 
                { 
                    { "Version", "3.2.3"},
                    { "Language", LocalizationManager.Instance.LanguageCode},
                    { "Bundle Version", Constants.BUNDLE_VERSION},
                    { "Platform", Constants.PLATFORM}
                });
            
            yield return new WaitForEndOfFrame();
            Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
            
            // The -1 default makes a missing stored bundle version count as a mismatch, so a fresh
            // install also clears the download cache.
            if (PlayerPrefs.GetInt("BigTimeBundleVersion", -1) != Constants.BUNDLE_VERSION)
            {
                Caching.ClearCache();
            }
            
            // Keeps the current constant when no stored limit exists.
            Constants.INVITE_LIMIT = PlayerPrefs.GetInt("BigTimeFacebookInviteLimit", Constants.INVITE_LIMIT);
            PlayerPrefs.SetString("BigTimeCurrentVersion", "3.2.3");
            
            // Unlock All games
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.KineticConsole.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.GustyGrove.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.BeamingBoxes.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.RoverRanger.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.GalacticGateways.ToString(), 1);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + GameId.Slot001.ToString(), 1);

            // Profile parameters are reset before the intro scene is attached, so the intro starts
            // from cleared values.
            PlayerProfile.ResetParams();

            // Always start at the intro scene
            _currentscene = SCENE.INTRO;
            // The intro component is added directly, without a scene load, because the app is
            // already in its first scene.
            _scene = gameObject.AddComponent<IntroScene>();
        }

        /// <summary>
        /// On pause, saves the offline cache and auto-opens the pause panel only in a running game
        /// with no loader, popup or panel showing, and not for slot games or finished games. On
        /// resume, updates the like record, the invite limit and the social text, and sends the
        /// start analytics event again.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (!Constants.IS_FIRST_PLAY)
                {
                    OfflineCache.Instance.Save("bigtime-offline");
                    if (!ForegroundManager.Instance.isLoading && !ForegroundManager.Instance.isPopupShow && currentScene == SCENE.GAME 
                        && PanelManager.Instance.type == PANEL.NONE && !IsSlot && !_gameIsAlreadyOver)
                    {
                        Pause();
                    }    
                }
            }
            else
            {
                // This block runs only when AbleToConnectWithNetwork(false) returns false for a
                // registered user outside the intro scene.
                if (!Constants.IS_FIRST_PLAY && NetworkCommunication.Instance.registered 
                    && !NetworkListener.Instance.AbleToConnectWithNetwork(false) && this._currentscene != SCENE.INTRO)
                {
                    //Checking Like TALNETRO
                    string like = PlayerPrefs.GetString("BigTimeLikeTALNETRO", string.Empty);
                    // Appends an hour timestamp to an existing record, so "x" becomes "x|"
                    // followed by the stamp; an empty record stays empty and is written back
                    // unchanged.
                    if (like != string.Empty)
                        like = like + "|" + Utilities.GetUTCTimeStampOnlyHour();
                    PlayerPrefs.SetString("BigTimeLikeTALNETRO", like);
                }
               
                Constants.INVITE_LIMIT = PlayerPrefs.GetInt("BigTimeFacebookInviteLimit", Constants.INVITE_LIMIT);
                
                // Social text is requested only when a user id exists, with its counter reset to 1
                // first.
                if (NetworkID.UserID != string.Empty)
                {
                    Constants.COUNT_SOCIALTEXT = 1;
                    NetworkCommunication.Instance.GetSocialText();
                }
                
                //Analytics
                Analytics.CustomEvent("Start Application", new Dictionary<string, object>() 
                { 
                    { "Version", "3.2.3"},
                    { "Language", LocalizationManager.Instance.LanguageCode},
                    { "Bundle Version", Constants.BUNDLE_VERSION},
                    { "Platform", Constants.PLATFORM}
                });   
            }
        }

        /// <summary>
        /// Advances the step and picks the event. With a maximum of 3, steps 1 and 2 raise
        /// onFinishedStepTutorial; step 3 also stores the completion flag; step 4 raises
        /// onFinishedTutorial. Outside the game the maximum is 0, so the first call raises
        /// onFinishedTutorial. Completion is stored only on the exact equality, so a step count
        /// that jumps past the maximum is not stored as complete.
        /// </summary>
        public void FinishedStepTutorial(bool showChallenge = true)
        {
            _tutorialStep += 1;

            if (_tutorialStep == maxTutorialStep) // If it last step => mark tutorial to be complete
                PlayerPrefs.SetInt("BigTimeInGameTutorial" + _currentGameInfo.Id.ToString(), 1);

            if (_tutorialStep > maxTutorialStep)
            {
                if (onFinishedTutorial != null)
                    onFinishedTutorial(showChallenge);
            }
            else
            {
                if (onFinishedStepTutorial != null)
                    onFinishedStepTutorial(showChallenge);
            }
        }
        
        /// <summary>
        /// Shifts the anchor by +0.075 in x and -0.05 in y in viewport units, so (0.5, 0.5) becomes
        /// (0.575, 0.45), before the GameScene shows the current step there.
        /// </summary>
        public void ShowInGameTutorialAtLocation(Vector3 viewPort)
        {
            if (_currentscene != SCENE.GAME)
                return;
            _isShowChallenge = true;
            var newViewportPosition = viewPort;
            newViewportPosition.x += 0.075f;
            newViewportPosition.y -= 0.05f;
            ((GameScene)_scene).ShowTutorialAtLocation(newViewportPosition, _tutorialStep);
        }
        
        /// <summary>
        /// With needWait, the tutorial is deferred until the tutorial bar closes; if the bar is
        /// already marked as shown, no wait starts and nothing is shown by this call. Without
        /// needWait, the current step is shown at once.
        /// </summary>
        public void ShowInGameTutorial(bool needWait = false)
        {
            if (_currentscene != SCENE.GAME)
                return;
            
            _isShowChallenge = true;
            if (needWait)
            {
                if (!_isShowTutBar)
                {
                    this._isShowTutBar = true;
                    StartCoroutine(WaitForFirstTutorial());
                }
            }
            else
            {
                ((GameScene)_scene).ShowTutorial(_tutorialStep);
            }
        }

        /// <summary>
        /// Polls once per frame end until _isShowTutBar is cleared, for example by
        /// ResetInGameTutBar. A SwitchScene in the meantime stops it through StopAllCoroutines.
        /// </summary>
        private IEnumerator WaitForFirstTutorial()
        {
            while(_isShowTutBar)
                yield return new WaitForEndOfFrame();
            ((GameScene)_scene).ShowTutorial(_tutorialStep);
        }

        // In-game challenge screen
        public void ShowInGameChallenge()
        {
            if (_currentscene != SCENE.GAME)
                return;
            
            _isShowChallenge = true;
            _tutorialStep = 0;
            Pause(false);
            ((GameScene)_scene).ShowChallenge();
        }

        public void ResetInGameChallenge()
        {
            if (_currentscene != SCENE.GAME)
                return;
            
            // _isShowChallenge must be cleared before Resume, because Resume reads it to decide
            // whether the in-game UI comes back.
            _tutorialStep = 0;
            _isShowChallenge = false;
            Resume();
        }

        /// <summary>
        /// Shows the bar only in the game and only while CheckTutorial reports that the tutorial is
        /// not yet marked complete. It sets both flags so that a later Resume keeps the in-game UI
        /// hidden.
        /// </summary>
        public void ShowInGameTutBar()
        {
            if (_currentscene == SCENE.GAME && CheckTutorial())
            {
                _isShowTutBar = true;
                _isShowChallenge = true;
                Pause(false);
                ((GameScene)_scene).ShowTutorialBar();
            }
        }

        public void ResetInGameTutBar()
        {
            if (_currentscene != SCENE.GAME)
                return;
            
            // Clearing this flag also releases a waiting WaitForFirstTutorial. _isShowChallenge
            // stays set, so Resume leaves the in-game UI hidden.
            _isShowTutBar = false;
            Resume();
        }

        /// <summary>
        /// True while the per-game completion flag is missing or 0. It reads _currentGameInfo.Id,
        /// so a game must be selected first.
        /// </summary>
        public bool CheckTutorial()
        {
            return PlayerPrefs.GetInt("BigTimeInGameTutorial" + _currentGameInfo.Id.ToString(), 0) == 0;
        }
        
        public bool IsTutorialReady()
        {
            if (_currentscene == SCENE.GAME)
                return ((GameScene)_scene).IsTutorialReady;
            
            return false;
        }

        // Allow Mainscene when pressed again
        public void CheckFirstTimeTutorial()
        {
            if (_currentscene == SCENE.MAIN)
            {
                _scene.CheckFirstTimeTutorial();
            }
            else
            {
                // Switch to main scene
                SwitchScene(SCENE.MAIN);
            }
        }

        public void CleanupEvents()
        {
            if (_scene != null)
            {
                _scene.CleanupEvents();
            }
        }
        
        /// <summary>
        /// Resets _isSetChallenge only when a dictionary exists; with none, the flag is left as it
        /// is.
        /// </summary>
        public void ClearChallenge()
        {
            if (_challenges != null)
            {
                _challenges.Clear();
                _challenges = null;
             _isSetChallenge = false;
            }
        }

        /// <summary>
        /// After the network data reset, restores the current version string and the unlock flags
        /// for five of the games that Start unlocks.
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
        /// Stores the loaded flag and invokes the callback synchronously.
        /// </summary>
        public void InitAssetBundle(int version = 0, Action callback = null)
        {
            PlayerPrefs.SetInt("BigTimeBundleLoaded", 1);
            if (callback != null)
                callback();
        }

        /// <summary>
        /// Copies the given counts when there are any. Otherwise it builds a zero count for every
        /// TicketEvent key containing "-Challenge". Both branches mark challenges as set, and then
        /// stored shared-key data is merged in.
        /// </summary>
        public void SetChallenge(Dictionary<string, int> challenges)
        {
            _challenges = new Dictionary<string, int>();
            if (challenges != null && challenges.Count > 0)
            {
                foreach (var challenge in challenges)
                    _challenges.Add(challenge.Key, challenge.Value);
                _isSetChallenge = true;
            }
            else
            {
                foreach (var item in TicketEvent.Events)
                {
                    if (item.Key.IndexOf("-Challenge") != -1)
                        _challenges.Add(item.Key, 0);
                }
                _isSetChallenge = true;
            }
            
            // Try to run for shared key too
            if (_isSetChallenge)
            {
                PlatformDebugConsole.Print("***** ALEX CHALLENGES ARE SET");
                UpdateChallengesWithSharedKey();
            }
        }
        
        /// <summary>
        /// Merges the shared user's counts into _challenges, raising a local count only when the
        /// shared one is higher. For example, local 2 and shared 4 give 4, while local 5 and shared
        /// 3 keep 5. Shared keys absent locally are skipped, and nothing happens when the shared
        /// key is off, no user is found or no challenges are set.
        /// </summary>
        public void UpdateChallengesWithSharedKey()
        {
            // Try to run for shared key too
            if (PlatformSharedDataManager.Instance.UsingSharedKey)
            {
                var user = PlatformSharedDataManager.Instance.GetUserWithUserID(NetworkID.UserID);
                if (user != null && _challenges != null)
                {
                    var challenges = user.GetUserChallengesData();
                    if (challenges != null)
                    {
                        foreach (var challenge in challenges)
                        {
                            if (_challenges.ContainsKey(challenge.Key) && _challenges[challenge.Key] < challenges[challenge.Key])
                                _challenges[challenge.Key] = challenges[challenge.Key];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the per-run state before the scene restarts, so the tutorial starts again from
        /// step 0 and a new game over is accepted.
        /// </summary>
        public void Restart()
        {
            _tutorialStep = 0;
            _gameIsAlreadyOver = false;
            _scene.CallRestartGame();
        }

        /// <summary>
        /// With isOpenPanel false, as used by the challenge and tutorial-bar overlays, no pause
        /// panel opens and the in-game UI is hidden in its place.
        /// </summary>
        public void Pause(bool isOpenPanel = true)
        {
            _scene.PauseGame();
            if (isOpenPanel)
                PanelManager.Instance.OpenPanel(PANEL.PAUSE);
            else
            {
                if (_currentscene == SCENE.GAME)
                    ForegroundManager.Instance.ingameUI.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The in-game UI is shown again only when no challenge overlay is flagged.
        /// </summary>
        public void Resume()
        {
            if (_isShowChallenge)
                ForegroundManager.Instance.ingameUI.gameObject.SetActive(false);
            else
                ForegroundManager.Instance.ingameUI.gameObject.SetActive(true);
            
            _scene.ResumeGame();
        }

        /// <summary>
        /// Records the decrypted score, opens the game-over panel and pauses. It then raises the
        /// offline high score and stores an encrypted end score. A registered player outside the
        /// first tutorial whose score reaches the target is credited. For example, RoverRanger with
        /// count 1 has target 25 + 1 * 25 = 50, so a score of 60 queues a credit, the count becomes
        /// 2 and the panel shows the next target of 75. All other paths go straight to
        /// CallLeaderboard.
        /// </summary>
        public void GameOver(EncryptedGameVariable encryptedScore, string scoreEvent)
        {
            ScoreManager.Instance.LastScore = encryptedScore.GetDecryptedInt;
            var score = 0L;
            PanelManager.Instance.OpenPanel(PANEL.GAMEOVER);
            _scene.PauseGame();
            score = ScoreManager.Instance.LastScore;
            // Only a game that already has a high-score entry is updated, and only upward; a game
            // with no entry gets none here.
            if (OfflineCache.Instance.Data.HiScores != null && OfflineCache.Instance.Data.HiScores.Count > 0 
                    && OfflineCache.Instance.Data.HiScores.ContainsKey(gameInfo.IdAsString))
            {
                var oldScore = OfflineCache.Instance.Data.HiScores[gameInfo.IdAsString];
                if (score > oldScore)
                {
                    OfflineCache.Instance.Data.HiScores[gameInfo.IdAsString] = score;
                    OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
                }
            }
            
            _endScore = Encryption.Encrypt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", score);
            if (NetworkCommunication.Instance.registered && !Constants.IS_FIRST_TIME_TUTORIAL)
            {
                var challengeScore = GetChallengeNum();
                // int.MaxValue is the value GetChallengeNum returns once every challenge for the
                // game is done, so no credit is attempted.
                if (challengeScore >= int.MaxValue)
                {
                    CallLeaderboard();
                    return;
                }

                if (score >= challengeScore)
                {
                    var scoreChallengeEvent = string.Empty;
                    // Maps the game id to its challenge event key. These pairs must stay the same
                    // as those in GetChallengeTickets, GetChallengeTimes, GetChallengeNum and
                    // CompleteChallenge, or credits and counts would go to different keys.
                    switch (gameInfo.Id)
                    {
                        case GameId.BeamingBoxes:
                            scoreChallengeEvent = "CrazyCrane-Challenge";
                            break;
                        case GameId.BubblingAbyss:
                            scoreChallengeEvent = "eid_1969-Challenge";
                            break;
                        case GameId.RalteVel:
                            scoreChallengeEvent = "RalteVel-Challenge";
                            break;
                        case GameId.GustyGrove:
                            scoreChallengeEvent = "GustyGrove-Challenge";
                            break;
                        case GameId.KineticConsole:
                            scoreChallengeEvent = "PipeStripes-Challenge";
                            break;
                        case GameId.ChronoCombine:
                            scoreChallengeEvent = "ChronoCombine-Challenge";
                            break;
                        case GameId.CreationStation:
                            scoreChallengeEvent = "CreationStation-Challenge";
                            break;
                        case GameId.GalacticGateways:
                            scoreChallengeEvent = "GalacticGateways-Challenge";
                            break;
                        case GameId.RoverRanger:
                            scoreChallengeEvent = "RoverRanger-Challenge";
                            break;
                        case GameId.SimpleStrider:
                            scoreChallengeEvent = "SimpleStrider-Challenge";
                            break;
                        case GameId.OuterOrbit:
                            scoreChallengeEvent = "OuterOrbit-Challenge";
                            break;
                        case GameId.TerraRova:
                            scoreChallengeEvent = "TerraRova-Challenge";
                            break;
                        case GameId.ThrustVector:
                            scoreChallengeEvent = "ThrustVector-Challenge";
                            break;
                        case GameId.TotalRecall:
                            scoreChallengeEvent = "TotalRecall-Challenge";
                            break;
                        case GameId.DepthDodge:
                            scoreChallengeEvent = "DepthDodge-Challenge";
                            break;
                        // A game without a challenge key gets no credit and goes straight to the
                        // leaderboard.
                        default:
                            CallLeaderboard();
                            return;
                    }
                    
                    ScoreManager.Instance.QueueCredit(gameInfo.IdAsString, scoreChallengeEvent, score, GamePlayTracker.Instance.GamePlayID, 
                        GamePlayTracker.Instance.GamePlayTime, GamePlayTracker.Instance.CharacterID);
                    CompleteChallenge();
                    // The leaderboard waits until the end-game popup closes. CallLeaderboard
                    // unsubscribes itself on entry, so it runs once per subscription.
                    ShowEndGamePopup.onPopupClosed += CallLeaderboard;
                    var gameover = ((GameScene)_scene).gameoverPanel;
                    if (gameover != null) {
                        // Read after CompleteChallenge has raised the count, so this is the
                        // following target, or int.MaxValue when the last challenge was just done.
                        var next = GetChallengeNum();
                        if (next >= int.MaxValue)
                            gameover.ShowChallenge(new string[] { "YOU", "ARE", "AWESOME!" });
                        else
                            gameover.ShowChallenge(new string[] { "Next Bonus", "@", Conversion.AddCommas(next) });
                    }
                    return;
                }
            }
            CallLeaderboard();
        }

        /// <summary>
        /// When AbleToConnectWithNetwork(false) returns false for a stored Facebook user who is not
        /// logged in, this retries the connection and logs in through Facebook instead of showing
        /// results. Otherwise the game-over panel handles the leaderboard.
        /// </summary>
        private void CallLeaderboard()
        {
            ShowEndGamePopup.onPopupClosed -= CallLeaderboard;
            
            if (!NetworkListener.Instance.AbleToConnectWithNetwork(false) && PlayerPrefs.GetInt("BigTimeFacebookUser") == 1 
                && !FB.IsLoggedIn)
            {
                NetworkCommunication.Instance.CheckConnectionWithCallback(() =>
                {
                    LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, false);
                    
                }, 1f);
            }
            else
                CallGameOver();
        }

        /// <summary>
        /// A non-empty profile name is needed to request the leaderboard; without one, the panel is
        /// told that the request failed.
        /// </summary>
        private void CallGameOver()
        {
            if (PlayerProfile.Name != null && PlayerProfile.Name != string.Empty)
            {
                // Send request to leaderboard
                ((GameScene)_scene).gameoverPanel.CallLeaderBoard();
                ((GameScene)_scene).gameoverPanel.UpdateBestScore();
            }
            else
            {
                ((GameScene)_scene).gameoverPanel.OnLeaderFailed();
            }
        }
        
        /// <summary>
        /// Returns the smaller of the player's challenge ticket amount and the ticket value of this
        /// game's challenge event. For example, an amount of 3000 with an event value of 1200
        /// returns 1200. When there is no such event, including for a game id not listed, the cap
        /// is 2500.
        /// </summary>
        public long GetChallengeTickets()
        {
            var eventName = string.Empty;
            switch (_currentGameInfo.Id)
            {
                case GameId.RoverRanger:
                    eventName = "RoverRanger-Challenge";
                    break;
                case GameId.GustyGrove:
                    eventName = "GustyGrove-Challenge";
                    break;
                case GameId.GalacticGateways:
                    eventName = "GalacticGateways-Challenge";
                    break;
                case GameId.BeamingBoxes:
                    eventName = "CrazyCrane-Challenge";
                    break;
                case GameId.KineticConsole:
                    eventName = "PipeStripes-Challenge";
                    break;
                case GameId.SimpleStrider:
                    eventName = "SimpleStrider-Challenge";
                    break;
                case GameId.ChronoCombine:
                    eventName = "ChronoCombine-Challenge";
                    break;
                case GameId.RalteVel:
                    eventName = "RalteVel-Challenge";
                    break;
                case GameId.BubblingAbyss:
                    eventName = "eid_1969-Challenge";
                    break;
                case GameId.CreationStation:
                    eventName = "CreationStation-Challenge";
                    break;
                case GameId.TerraRova:
                    eventName = "TerraRova-Challenge";
                    break;
                case GameId.OuterOrbit:
                    eventName = "OuterOrbit-Challenge";
                    break;
                case GameId.DepthDodge:
                    eventName = "DepthDodge-Challenge";
                    break;
                case GameId.TotalRecall:
                    eventName = "TotalRecall-Challenge";
                    break;
                case GameId.ThrustVector:
                    eventName = "ThrustVector-Challenge";
                    break;
            }
            if (TicketEvent.Events.ContainsKey(eventName))
            {
                if (CheatCatchManager.Instance.ChallengeTicketAmount < TicketEvent.Events[eventName])
                {
                    return CheatCatchManager.Instance.ChallengeTicketAmount;
                }
                else
                {
                    return TicketEvent.Events[eventName];
                }
            }     
            else 
            {
                if (CheatCatchManager.Instance.ChallengeTicketAmount < 2500)
                {
                    return CheatCatchManager.Instance.ChallengeTicketAmount;
                }
                else
                {
                    return 2500;
                }
            }
        }

        /// <summary>
        /// Reads the completed count for the given game, capped at MAX_CHALLENGE. It returns 0 when
        /// no challenges are set or the game is not listed. A listed key missing from the
        /// dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        public int GetChallengeTimes(GameId gameId)
        {
            var numTimes = 0;
            if (_challenges == null)
                return numTimes;
            switch (gameId)
            {
                case GameId.RoverRanger:
                    numTimes = _challenges["RoverRanger-Challenge"];
                    break;
                case GameId.GustyGrove:
                    numTimes = _challenges["GustyGrove-Challenge"];
                    break;
                case GameId.GalacticGateways:
                    numTimes = _challenges["GalacticGateways-Challenge"];
                    break;
                case GameId.BeamingBoxes:
                    numTimes = _challenges["CrazyCrane-Challenge"];
                    break;
                case GameId.KineticConsole:
                    numTimes = _challenges["PipeStripes-Challenge"];
                    break;
                case GameId.SimpleStrider:
                    numTimes = _challenges["SimpleStrider-Challenge"];
                    break;
                case GameId.ChronoCombine:
                    numTimes = _challenges["ChronoCombine-Challenge"];
                    break;
                case GameId.RalteVel:
                    numTimes = _challenges["RalteVel-Challenge"];
                    break;
                case GameId.BubblingAbyss:
                    numTimes = _challenges["eid_1969-Challenge"];
                    break;
                case GameId.CreationStation:
                    numTimes = _challenges["CreationStation-Challenge"];
                    break;
                case GameId.TerraRova:
                    numTimes = _challenges["TerraRova-Challenge"];
                    break;
                case GameId.OuterOrbit:
                    numTimes = _challenges["OuterOrbit-Challenge"];
                    break;
                case GameId.DepthDodge:
                    numTimes = _challenges["DepthDodge-Challenge"];
                    break;
                case GameId.TotalRecall:
                    numTimes = _challenges["TotalRecall-Challenge"];
                    break;
                case GameId.ThrustVector:
                    numTimes = _challenges["ThrustVector-Challenge"];
                    break;
            }

            // Counts can pass the maximum, because CompleteChallenge does not cap them, so the
            // result is clamped here.
            numTimes = Mathf.Min(numTimes, Constants.MAX_CHALLENGE);
            
            return numTimes;
        }
        
        /// <summary>
        /// The target score for the current game is base + count * base, with a base of 10, 20 or
        /// 25 depending on the game. For example, SimpleStrider with count 2 gives 20 + 2 * 20 =
        /// 60. When the count reaches MAX_CHALLENGE it returns int.MaxValue, and it returns 0 when
        /// no challenges are set or the game is not listed.
        /// </summary>
        public int GetChallengeNum()
        {
            var challengeScore = 0;
            if (_challenges == null)
                return challengeScore;
            switch (_currentGameInfo.Id)
            {
                case GameId.RoverRanger:
                    if (_challenges["RoverRanger-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 25 + _challenges["RoverRanger-Challenge"] * 25;
                    }
                    break;
                case GameId.GustyGrove:
                    if (_challenges["GustyGrove-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 25 + _challenges["GustyGrove-Challenge"] * 25;
                    }
                    break;
                case GameId.GalacticGateways:
                    if (_challenges["GalacticGateways-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 25 + _challenges["GalacticGateways-Challenge"] * 25;
                    }
                    break;
                case GameId.BeamingBoxes:
                    if (_challenges["CrazyCrane-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 10 + _challenges["CrazyCrane-Challenge"] * 10;
                    }
                    break;
                case GameId.KineticConsole:
                    if (_challenges["PipeStripes-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 10 + _challenges["PipeStripes-Challenge"] * 10;
                    }
                    break;
                case GameId.SimpleStrider:
                    if (_challenges["SimpleStrider-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 20 + _challenges["SimpleStrider-Challenge"] * 20;
                    }
                    break;
                case GameId.ChronoCombine:
                    if (_challenges["ChronoCombine-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 10 + _challenges["ChronoCombine-Challenge"] * 10;
                    }
                    break;
                case GameId.RalteVel:
                    if (_challenges["RalteVel-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 20 + _challenges["RalteVel-Challenge"] * 20;
                    }
                    break;
                case GameId.BubblingAbyss:
                    if (_challenges["eid_1969-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 25 + _challenges["eid_1969-Challenge"] * 25;
                    }
                    break;
                case GameId.CreationStation:
                    if (_challenges["CreationStation-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 25 + _challenges["CreationStation-Challenge"] * 25;
                    }
                    break;
                case GameId.TerraRova:
                    if (_challenges["TerraRova-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 20 + _challenges["TerraRova-Challenge"] * 20;
                    }
                    break;
                case GameId.OuterOrbit:
                    if (_challenges["OuterOrbit-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 20 + _challenges["OuterOrbit-Challenge"] * 20;
                    }
                    break;
                case GameId.DepthDodge:
                    if (_challenges["DepthDodge-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 20 + _challenges["DepthDodge-Challenge"] * 20;
                    }
                    break;
                case GameId.TotalRecall:
                    if (_challenges["TotalRecall-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 10 + _challenges["TotalRecall-Challenge"] * 10;
                    }
                    break;
                case GameId.ThrustVector:
                    if (_challenges["ThrustVector-Challenge"] >= Constants.MAX_CHALLENGE)
                        challengeScore = int.MaxValue;
                    else
                    {
                        challengeScore = 20 + _challenges["ThrustVector-Challenge"] * 20;
                    }
                    break;
            }
            return challengeScore;
        }

        /// <summary>
        /// Plays the completion sound and adds one to the current game's count. It then writes the
        /// dictionary into the offline cache data and serializes it, so the new count survives a
        /// restart. It does nothing when no challenges are set.
        /// </summary>
        public void CompleteChallenge()
        {
            if (_challenges == null || _challenges.Count == 0)
                return;
            
            AudioManager.Play("Audio/SFX/Shell/Challenge complete", SoundType.SFX, 1, null, false, false, false, 2, 2, 1f);
            switch (_currentGameInfo.Id)
            {
                case GameId.BubblingAbyss:
                    _challenges["eid_1969-Challenge"] += 1;
                    break;
                case GameId.BeamingBoxes:
                    _challenges["CrazyCrane-Challenge"] += 1;
                    break;
                case GameId.GustyGrove:
                    _challenges["GustyGrove-Challenge"] += 1;
                    break;
                case GameId.KineticConsole:
                    _challenges["PipeStripes-Challenge"] += 1;
                    break;
                case GameId.RalteVel:
                    _challenges["RalteVel-Challenge"] += 1;
                    break;
                case GameId.ChronoCombine:
                    _challenges["ChronoCombine-Challenge"] += 1;
                    break;
                case GameId.CreationStation:
                    _challenges["CreationStation-Challenge"] += 1;
                    break;
                case GameId.GalacticGateways:
                    _challenges["GalacticGateways-Challenge"] += 1;
                    break;
                case GameId.RoverRanger:
                    _challenges["RoverRanger-Challenge"] += 1;
                    break;
                case GameId.SimpleStrider:
                    _challenges["SimpleStrider-Challenge"] += 1;
                    break;
                case GameId.DepthDodge:
                    _challenges["DepthDodge-Challenge"] += 1;
                    break;
                case GameId.OuterOrbit:
                    _challenges["OuterOrbit-Challenge"] += 1;
                    break;
                case GameId.TerraRova:
                    _challenges["TerraRova-Challenge"] += 1;
                    break;
                case GameId.ThrustVector:
                    _challenges["ThrustVector-Challenge"] += 1;
                    break;
                case GameId.TotalRecall:
                    _challenges["TotalRecall-Challenge"] += 1;
                    break;
            }
            
            OfflineCache.Instance.Data.Challenges = _challenges;
            OfflineCache.Instance.SaveSerializeOnly("bigtime-offline");
        }

        public void SwitchScene(SCENE toScene, GameId gameId)
        {
            // Unloading happens while _currentGameInfo still names the old game, because the
            // unload looks up the bundle by that info.
            UnloadAssetBundle(true);
            // Selects the matching entry from the inspector list; if no entry matches, the
            // previous game info is kept.
            for (int i = 0; i < gamesToLoad.Length; i++)
            {
                if (gamesToLoad[i].Id == gameId)
                {
                    _currentGameInfo = gamesToLoad[i];
                    break;
                }
            }
            _tutorialStep = 0;
            SwitchScene(toScene);
        }
        
        /// <summary>
        /// Stops game tracking when leaving a game and cancels all running coroutines of this
        /// component, including pending loads, downloads and tutorial waits. The actual load runs
        /// only in the callback after the current panel has closed.
        /// </summary>
        public void SwitchScene(SCENE toScene, PANEL toPanel = PANEL.NONE)
        {
            if (_currentscene == SCENE.GAME)
            {
                _gameIsAlreadyOver = false;
                GamePlayTracker.Instance.StopTrackingGame();
            }
            StopAllCoroutines();
            
            _toPanel = toPanel;
            _toScene = toScene;

            PanelManager.Instance.CloseCurrentPanel(() => 
            {                
                // The daily scene comes from the extra bundles when any are configured; every
                // other target loads a scene by name.
                if(_toScene == SCENE.DAILY && extraAssets.Length > 0)
                    this.LoadNewLevelFromBundle();
                else
                    LoadNewLevel();
            });
        }
            
        /// <summary>
        /// Only the daily target is handled here. It reuses the intro bundles when the daily one is
        /// already loaded, otherwise it starts fetching them, and Update then finishes the load
        /// once the loader reports completion.
        /// </summary>
        void LoadNewLevelFromBundle()
        {
            switch (_toScene)
            {
                case SCENE.DAILY:
                    {
                        _waitForFbPopup = false;
                        FacebookManager.IsInviteDone = true;
                        // Removes the current scene component; the replacement is added after the
                        // new scene has loaded.
                        Destroy(_scene);
                        
                        if(_introAssetBundle != null && _introAssetBundle[1] != null)
                        {
                            LoadDailyFromAsset();
                        }
                        else
                        {
                            LoadIntroAsset();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        void LoadDailyFromAsset()
        {
            Resources.UnloadUnusedAssets();
            
            // Loads the first scene path found in the second extra bundle.
            var scenePath = _introAssetBundle[1].GetAllScenePaths()[0]; // load sample in intro asset bundle
            this.LoadLevelAsync(scenePath);
            _currentscene = _toScene;
        }


        /// <summary>
        /// Destroys the old scene component and loads the target scene by name, updating
        /// _currentscene right after starting the load so that WaitForLoadLevelAsync attaches the
        /// matching component.
        /// </summary>
        void LoadNewLevel()
        {
            _waitForFbPopup = false;
            FacebookManager.IsInviteDone = true;
            Destroy(_scene);
            switch (_toScene)
            {
                case SCENE.MAIN:
                    {
                        // Coming from the intro skips the sync counter and asset cleanup, so the
                        // first main load never triggers a sync.
                        if (_currentscene == SCENE.INTRO)
                        {
                            LoadLevelAsync("Main");
                        }
                        else
                        {
                            if (_countToSync >= SYNC_COUNT)
                            {
                                _countToSync = 0;

                                //SYNC data
                                if (AdMediator.Instance.IsAdsLoaded)
                                {
                                    NetworkCommunication.Instance.GetUserInfo();
                                }
                            }
                            else
                            {
                                _countToSync += 1;
                            }
                            Constants.CHARITY_STATUS = null;
                            Resources.UnloadUnusedAssets();
                            LoadLevelAsync("Main");
                        }
                        _currentscene = _toScene;
                    }    
                    break;
                case SCENE.GAME:
                    {
                        Resources.UnloadUnusedAssets();
                        // Destroy only takes effect at the end of the frame, so the outgoing
                        // component can still be paused here.
                        _scene.PauseGame();
                        LoadLevelAsync("Game");
                        _currentscene = _toScene;
                    } 
                    break;
                case SCENE.DAILY:
                    {
                        Resources.UnloadUnusedAssets();
                        LoadLevelAsync("DailyBonus");
                        _currentscene = _toScene;
                    }
                    break;
            }
        } // End of LoadNewLevel

        /// <summary>
        /// With extra assets, this takes cached bundles or starts a download, and in both cases
        /// turns on polling so that Update moves to main or daily when the loader is done. Without
        /// extra assets, it goes straight to main.
        /// </summary>
        public void LoadIntroAsset()
        {
            if(extraAssets.Length > 0)
            {
                var version = 1;
                
                _introAssetBundle = AssetBundleManager.GetAssetBundles(extraAssets, version);
                if (_introAssetBundle == null)
                {
                    StartCoroutine(this.DownloadIntroProgress());
                }
                _isBundleLoading = true;
            }
            else
            {
                Instance.SwitchScene(SCENE.MAIN);
            }
        }

        /// <summary>
        /// Downloads the extra bundles, then reads them back from the manager so that
        /// _introAssetBundle is filled.
        /// </summary>
        IEnumerator DownloadIntroProgress()
        {
            var version = 1;
            yield return StartCoroutine(AssetBundleManager.DownloadAssetBundles(extraAssets, version));
            _introAssetBundle = AssetBundleManager.GetAssetBundles(extraAssets, version);
        }

        public void LoadLevelAsyncNoLoader(string name)
        {
            StartCoroutine(WaitForLoadLevelAsync(name));
        }
        
        /// <summary>
        /// Shows the loader before the load starts; the loader is later filled by the Update-driven
        /// progress methods.
        /// </summary>
        public void LoadLevelAsync(string name, bool showBackDrop = true)
        {
            // Toggle Loader
            ForegroundManager.Instance.ShowLoader(showBackDrop, false);
            StartCoroutine(WaitForLoadLevelAsync(name));
        }

         /// <summary>
         /// When the intro bundles are not held, makes sure the first extra bundle is cached,
         /// downloading it if needed, and then loads the named object of type T from it.
         /// </summary>
         public IEnumerator LoadDialogBundleWithCache<T>(string name) where T :UnityEngine.Object
         {
            var version = 1;
             if (_introAssetBundle == null)
             {
                var bundle = AssetBundleManager.GetAssetBundle(extraAssets[0], version);
                if (bundle == null)
                {
                    yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(extraAssets[0], version));
                    bundle = AssetBundleManager.GetAssetBundle(extraAssets[0], version);
                }
             }
             
             yield return StartCoroutine(AssetBundleManager.LoadObject<T>(extraAssets[0], version, name));
         }
        
         /// <summary>
         /// Loads the named object from the current game's bundle, using the stored bundle version
         /// or the built-in one.
         /// </summary>
         public IEnumerator LoadBundleWithCache<T>(string name) where T :UnityEngine.Object
         {
             var version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
             
             yield return StartCoroutine(AssetBundleManager.LoadObject<T>(_currentGameInfo, version, name));
         }
        
        // Unload in case of failed loading of asset bundle
        public void UnloadAssetBundle(bool allObjects = true)
        {
            var version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
            if (_assetBundle != null)
            {
                AssetBundleManager.Unload(_currentGameInfo, version, true);
                AssetBundleManager.OnFailed -= FailedLoadBundle;
                _assetBundle=null;
            }
        }
        
         // Unload in case of failed loading of asset bundle
         public void UnloadIntroAssetBundle(bool allObjects = true)
         {
             if(extraAssets.Length > 0)
             {
                 var version = 1;
                 
                 if (_introAssetBundle != null)
                 {
                     for (int i = 0; i < extraAssets.Length; i++)
                     {
                         AssetBundleManager.Unload(extraAssets[i], version, true);
                     }
                     _introAssetBundle=null;
                 }
             }
         }

        /// <summary>
        /// Resets the loading state, waits for the scene load and any pending Facebook invite, and
        /// then attaches the scene component for _currentscene. For a game, it takes the cached
        /// bundle or starts a download and turns on polling; the GameScene itself is added later by
        /// LoadMiniGameAssetBundle.
        /// </summary>
        IEnumerator WaitForLoadLevelAsync(string name)
        {
            _isBundleLoading = false;
            _isUpdateCount = false;
            _isWaitTime = false;
            _percent = 0f;
            _count = 0;
            
            AsyncOperation asyncScene;
            if(_toScene == SCENE.DAILY && extraAssets.Length > 0)
                asyncScene = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
            else
                asyncScene = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
            
            yield return asyncScene;
            
            // Wait for fb scene to complete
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
                _scene = gameObject.AddComponent<MainScene>();
                _scene.toPanel = _toPanel;
            }
            else if (_currentscene == SCENE.GAME)
            {
                UnloadIntroAssetBundle(true);

                var version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
                _assetBundle = AssetBundleManager.GetAssetBundle(_currentGameInfo, version);
                // Removing the handler before adding it keeps exactly one subscription across
                // repeated game loads.
                AssetBundleManager.OnFailed -= FailedLoadBundle;
                AssetBundleManager.OnFailed += FailedLoadBundle;
                if (_assetBundle == null)
                {
                    _downloadCoroutine = StartCoroutine(DownloadProgress());
                }
                _isBundleLoading = true;
            }
            else if (_currentscene == SCENE.DAILY)
            {
                _scene = gameObject.AddComponent<DailyScene>();
            }
        }
        
        /////// LOADING SCREEN //////////////////////////////////////////
        void Update ()
        {
            if (_isBundleLoading)
            {
                if(_toScene == SCENE.DAILY && extraAssets.Length > 0 && _introAssetBundle != null && _introAssetBundle[1] != null)
                    LoadAssetBundles(()=>
                    {
                        LoadDailyFromAsset();
                    });
                else if (_currentscene == SCENE.INTRO)
                    LoadAssetBundles(()=>
                    {
                        Instance.SwitchScene(SCENE.MAIN);
                    });
                else
                    LoadMiniGameAssetBundle();
            }
        }

        /// <summary>
        /// When the loader reports 1, stops polling, hides or fills the bar, marks assets as loaded
        /// and runs the callback once. For any value between 0 and 1 it only updates the bar.
        /// </summary>
        void LoadAssetBundles(Action callback = null)
        {
            if (AssetBundleManager.LoaderProgress >= 1)
            {
                _isBundleLoading = false;
                if (progressBar != null)
                    progressBar.gameObject.SetActive(false);
                else
                    ForegroundManager.Instance.UpdateLoaderProgress(1);
                _isAssetsLoaded = true;
                if(callback != null)
                    callback();
            }
            else if (AssetBundleManager.LoaderProgress > 0)
            {
                if (progressBar != null)
                {
                    if (!progressBar.gameObject.activeSelf)
                        progressBar.gameObject.SetActive(true);
                    progressBar.UpdateProgress(AssetBundleManager.LoaderProgress);
                }
                else
                    ForegroundManager.Instance.UpdateLoaderProgress(AssetBundleManager.LoaderProgress);
            }   
        }

        /// <summary>
        /// Phase one scales loader progress into 0 to 0.91 and, once the bundle reaches 1, adds the
        /// GameScene. Phase two follows later loads: the first completion shows 0.91, and each
        /// later load moves from 0.91 + (count - 1) * 0.03 toward 0.91 + count * 0.03. For example,
        /// count 1 at half progress shows 0.925 and, when complete, 0.94. Polling stops once the
        /// value reaches 1 or the loader is hidden.
        /// </summary>
        void LoadMiniGameAssetBundle()
        {
            if (!_isWaitTime)
            {
                if (AssetBundleManager.LoaderProgress >= 1)
                {
                    StopCoroutine(DownloadProgress());
                    _isWaitTime = true;
                    _percent = 0.91f;
                    _scene = gameObject.AddComponent<GameScene>();                                    
                }
                else if (AssetBundleManager.LoaderProgress > 0)
                {
                    ForegroundManager.Instance.UpdateLoaderProgress(AssetBundleManager.LoaderProgress * 0.91f);
                }
            }
            else
            {
                if (ForegroundManager.Instance.IsProgressShow())
                {
                    if (_percent >= 1)
                    {
                        ForegroundManager.Instance.UpdateLoaderProgress(1);
                        _percent = 0f;
                        _isBundleLoading = false;
                    }
                    else if(!_isUpdateCount)
                    {
                        if (AssetBundleManager.LoaderProgress >= 1)
                        {
                            _isUpdateCount = true;
                            _percent = 0.91f + _count * 0.03f;
                            _count++;
                        }
                        else
                        {
                            if (_count == 0)
                                _percent = 0.91f;
                            else
                                _percent = 0.91f + (_count - 1) * 0.03f + AssetBundleManager.LoaderProgress * 0.03f;
                        }

                        ForegroundManager.Instance.UpdateLoaderProgress(_percent);
                    }
                    else if(AssetBundleManager.LoaderProgress == 0)
                    {
                        _isUpdateCount = false;
                    }
                }
                else
                {
                    _percent = 0f;
                    _isBundleLoading = false;
                }
            }
        }

        /// <summary>
        /// Resets all loading state, releases the bundle and asks the player to retry or cancel.
        /// Retry repeats the bundle fetch from WaitForLoadLevelAsync under a fresh loader; cancel
        /// returns to the game selection panel in main.
        /// </summary>
        void FailedLoadBundle()
        {
            if (_downloadCoroutine != null)
                StopCoroutine(_downloadCoroutine);
            _isBundleLoading = false;
            _isWaitTime = false;
            _isUpdateCount = false;
            _percent = 0f;
            _count = 0;
            
            UnloadAssetBundle(true);
            Resources.UnloadUnusedAssets();

            _scene = null;
            
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Text.LoadingFailed");
            string header = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Header.LoadingFailed");
            string retry = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.TryAgain");
            string cancel = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Cancel");
            
            ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, text, header, retry, cancel, (indifier) =>
            {
                ForegroundManager.Instance.ShowLoader(true, false);
                var version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
                _assetBundle = AssetBundleManager.GetAssetBundle(_currentGameInfo, version);
                AssetBundleManager.OnFailed -= FailedLoadBundle;
                AssetBundleManager.OnFailed += FailedLoadBundle;
                if (_assetBundle == null)
                {
                    _downloadCoroutine = StartCoroutine(DownloadProgress());
                }
                _isBundleLoading = true;
            }, (indifier) => {
                SwitchScene(SCENE.MAIN, PANEL.GAME_SELECTION);
            }, TextAnchor.UpperCenter);
        }
        //////////////////////////////////////////////////////////////////////////////

        IEnumerator DownloadProgress()
        {
            var version = PlayerPrefs.GetInt("BigTimeBundleVersion", Constants.BUNDLE_VERSION);
            yield return StartCoroutine(AssetBundleManager.DownloadAssetBundle(_currentGameInfo, version));
            _assetBundle = AssetBundleManager.GetAssetBundle(_currentGameInfo, version);
            PlayerPrefs.SetInt("BigTimeGameUnlock" + _currentGameInfo.Id.ToString(), 1);
        }

        /// <summary>
        /// The bundle is unloaded before the info is cleared, because the unload needs the current
        /// game info to find the bundle.
        /// </summary>
        public void RestCurrentGameInfo()
        {
            UnloadAssetBundle();
            _currentGameInfo = null;
        }
    }
}
