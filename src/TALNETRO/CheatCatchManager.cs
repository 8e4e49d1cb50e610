using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;


namespace TALNETRO
{
    public class CheatCatchManager : MonoBehaviour
    {
        public static CheatCatchManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(CheatCatchManager)) as CheatCatchManager;
                    if (_instance == null)
                    {
                        _instance = new GameObject("CheatCatchManager").AddComponent<CheatCatchManager>();
                    }
                }
                return _instance;
            }
        }

        public long ChallengeTicketAmount
        {
            get { return Encryption.DecryptLong(kGameKey, kAwesomeKey, _challengeTicketsStr); }
        }

        public double TimeGapFromDBUTC
        {
            get { return _timeGapFromDb; }
        }

        public bool TimeCheater
        {
            get { return _advanceTimeCheater; }
        }

        public bool IgnoreFreeStuffPanel
        {
            get { return _ignoreFreeStuffUpdate; }
        }

        public bool ClosePanelOnPause
        {
            get { return _closePanelOnPause; }
            set { _closePanelOnPause = value; }
        }

        const string kGameKey = "GAME_KEY_PLACEHOLDER";
        const string kAwesomeKey = "APPLICATION_KEY_PLACEHOLDER";

        const string kLastSubmittedScore = "lssp";
        const string kFBCountdownPrefs = "btcp_fs";
        const string kTweetCountdownPrefs = "btcp_ts";
        const string kLastBadVersion = "ttup";
        const string kFrontEndVersion = "1.0.9";
        const string kAppleID = "APPLE_APP_ID_PLACEHOLDER";
        const string kAndroidID = "ANDROID_APP_ID_PLACEHOLDER";
        const long kAllowAdvanceTimeBy = 10800;
        const double kAllowBoosterActivateAheadSec = 2160;

        static CheatCatchManager _instance = null;

        long _totalFrames;

        float _averageDelta;
        float _badFrameInterval = 2;
        float _recordingTime = 30f;
        float _lastUpdateTime;
        int _consecutiveDelays;

        EncryptedGameVariable _advanceTimeAllowed = new EncryptedGameVariable(ENCRYPTTYPE.LONG);
        string _challengeTicketsStr;

        DateTime _lastKnownDbTime;
        double _timeGapFromDb;
        double _deltaSessionTimeGap;
        bool _advanceTimeCheater;
        bool _ignoreFreeStuffUpdate;
        bool _closePanelOnPause;


        void Awake()
        {
            DontDestroyOnLoad(gameObject);

            _totalFrames = 0;
            _lastUpdateTime = 0;
            _challengeTicketsStr = Encryption.Encrypt(kGameKey, kAwesomeKey, 2500);
            _advanceTimeAllowed.EncryptedVariable = string.Empty + kAllowAdvanceTimeBy;

            // Scan for emulator and store install
            bool usingEmulator = NativeManager.Instance.UsingEmulator();
            PlatformDebugConsole.Print("****** USING EMULATOR ****** " + usingEmulator, false);
            bool installAppLegal = NativeManager.Instance.InstalledAppFromLegalStore();
            PlatformDebugConsole.Print("******* APP FROM STORE ***** " + installAppLegal, false);

            // Get app debuggable status, add to analytics event
            bool appDebuggable = NativeManager.Instance.IsAppDebuggable();
            PlatformDebugConsole.Print("******* APP DEBUGGABLE ***** " + appDebuggable, false);

            string analyticsEvent = "App Build Info";
            Dictionary<string, object> buildInfo = new Dictionary<string, object>()
      {
        { "Emulator", usingEmulator ? 1 : 0 },
        { "NotFromStore", (!installAppLegal) ? 1 : 0 },
        { "Debuggable", appDebuggable ? 1 : 0 },
      };

            Analytics.CustomEvent(analyticsEvent, buildInfo);
        }

        void Update()
        {
            if (_lastUpdateTime == 0)
            {
                _lastUpdateTime = Time.realtimeSinceStartup;
            }

            if (Time.realtimeSinceStartup < _recordingTime && _consecutiveDelays == 0)
            {
                _totalFrames++;
                _averageDelta = ((_averageDelta * (_totalFrames - 1)) + Time.deltaTime) / _totalFrames;
            }

            if (_lastUpdateTime + _badFrameInterval < Time.realtimeSinceStartup && Time.deltaTime > (_averageDelta * 2) && Time.maximumDeltaTime != (_averageDelta * 2))
            {
                _consecutiveDelays++;
                if (Time.deltaTime > (_averageDelta * 2) && _consecutiveDelays >= 2)
                {
                    Time.maximumDeltaTime = _averageDelta * 2;
                }
            }
            else
            {
                _consecutiveDelays = 0;
            }

            _lastUpdateTime = Time.realtimeSinceStartup;
        }

        void OnApplicationPause(bool pause)
        {
            _lastUpdateTime = Time.realtimeSinceStartup;
            _advanceTimeAllowed.EncryptedVariable = string.Empty + kAllowAdvanceTimeBy;

            if (pause)
            {
#if !UNITY_EDITOR
        if (PanelManager.Instance.type == PANEL.FREE_STUFF && _closePanelOnPause)
        {
          PanelManager.Instance.currentPanel.Cleanup();
          PanelManager.Instance.OpenLastPanel();
          _ignoreFreeStuffUpdate = true;
          _closePanelOnPause = false;
        }
#endif
            }
            else if (HasGoodVersion())
            {
                NetworkCommunication.Instance.GetProductInfo();
            }
        }

        public long GetLastSubmittedOfflineScoreForGame(string gameName)
        {
            string noScoreYet = Encryption.Encrypt(kGameKey, kAwesomeKey, 0);
            string gameScore = PlayerPrefs.GetString(string.Empty + gameName + kLastSubmittedScore, noScoreYet);
            return Encryption.DecryptLong(kGameKey, kAwesomeKey, gameScore);
        }

        public void SetLastSubmittedOfflineScoreForGame(string gameName, long score)
        {
            string enScore = Encryption.Encrypt(kGameKey, kAwesomeKey, score);
            PlayerPrefs.SetString(string.Empty + gameName + kLastSubmittedScore, enScore);
        }

        public void SetLastKnownDBTime(string dbDateStr)
        {
            if (dbDateStr != string.Empty)
            {
                _lastKnownDbTime = Convert.ToDateTime(dbDateStr);
                TimeSpan diff = DateTime.UtcNow - _lastKnownDbTime;
                _deltaSessionTimeGap = 0;
                if (diff.TotalSeconds > _timeGapFromDb)
                {
                    _deltaSessionTimeGap = diff.TotalSeconds - _timeGapFromDb;
                }

                _timeGapFromDb = diff.TotalSeconds;

                if (_timeGapFromDb >= _advanceTimeAllowed.GetDecryptedLong || _timeGapFromDb <= (_advanceTimeAllowed.GetDecryptedLong * -1))
                {
                    _advanceTimeCheater = true;
                }
                else
                {
                    _advanceTimeCheater = false;
                }
            }

            // adjust freestuff/offer times
            // FREE STUFF COUNTDOWN 
            string fbCountDownSave = PlayerPrefs.GetString("BigTimeOfferCountdown" + OFFER_TYPE.SHARE_FB.ToString(), string.Empty);
            string encryptPlayerFB = PlayerPrefs.GetString(kFBCountdownPrefs, string.Empty);
            string decryptPlayerFB = encryptPlayerFB != string.Empty ? Encryption.Decrypt(kGameKey, kAwesomeKey, encryptPlayerFB) : string.Empty;

            if (fbCountDownSave != string.Empty || decryptPlayerFB != string.Empty)
            {
                if (decryptPlayerFB != string.Empty)
                {
                    fbCountDownSave = decryptPlayerFB;
                }
                DateTime countDown = new DateTime(Convert.ToInt64(fbCountDownSave));

                SetNewFreeStuffCountdownTime(countDown, "BigTimeOfferCountdown" + OFFER_TYPE.SHARE_FB.ToString());
            }

            // FREE STUFF COUNTDOWN 
            string tweetCountDownSave = PlayerPrefs.GetString("BigTimeOfferCountdown" + OFFER_TYPE.TWEET.ToString(), string.Empty);
            string encryptPlayerTwet = PlayerPrefs.GetString(kTweetCountdownPrefs, string.Empty);
            string decryptPlayerTwet = encryptPlayerTwet != string.Empty ? Encryption.Decrypt(kGameKey, kAwesomeKey, encryptPlayerTwet) : string.Empty;
            if (tweetCountDownSave != string.Empty || decryptPlayerTwet != string.Empty)
            {
                if (decryptPlayerTwet != string.Empty)
                {
                    tweetCountDownSave = decryptPlayerTwet;
                }
                DateTime countDown = new DateTime(Convert.ToInt64(tweetCountDownSave));
                SetNewFreeStuffCountdownTime(countDown, "BigTimeOfferCountdown" + OFFER_TYPE.TWEET.ToString());
            }

            _ignoreFreeStuffUpdate = false;
        }

        void SetNewFreeStuffCountdownTime(DateTime currentCountDown, string countdownKey)
        {
            if (_advanceTimeCheater && _deltaSessionTimeGap > 0)
            {
                DateTime newSet = currentCountDown.AddSeconds(_deltaSessionTimeGap);
                PlayerPrefs.SetString(countdownKey, newSet.Ticks.ToString());
                if (countdownKey.Contains("SHARE_FB"))
                {
                    SaveCountdownEncryptedKey(OFFER_TYPE.SHARE_FB, newSet.Ticks.ToString());
                }
                if (countdownKey.Contains("TWEET"))
                {
                    SaveCountdownEncryptedKey(OFFER_TYPE.TWEET, newSet.Ticks.ToString());
                }
            }
        }

        public void SaveCountdownEncryptedKey(OFFER_TYPE type, string timeTicksStr)
        {
            if (timeTicksStr == string.Empty)
            {
                if (type == OFFER_TYPE.SHARE_FB)
                {
                    PlayerPrefs.SetString(kFBCountdownPrefs, string.Empty);
                }
                if (type == OFFER_TYPE.TWEET)
                {
                    PlayerPrefs.SetString(kTweetCountdownPrefs, string.Empty);
                }
            }

            if (type == OFFER_TYPE.SHARE_FB)
            {
                string encryptTime = Encryption.Encrypt(kGameKey, kAwesomeKey, timeTicksStr);
                PlayerPrefs.SetString(kFBCountdownPrefs, encryptTime);
            }
            if (type == OFFER_TYPE.TWEET)
            {
                string encryptTime = Encryption.Encrypt(kGameKey, kAwesomeKey, timeTicksStr);
                PlayerPrefs.SetString(kTweetCountdownPrefs, encryptTime);
            }
        }

        public string GetSavedCountdownEncrytedKey(OFFER_TYPE type)
        {
            if (type == OFFER_TYPE.SHARE_FB)
            {
                string savedCountDown = PlayerPrefs.GetString(kFBCountdownPrefs, string.Empty);
                return savedCountDown != string.Empty ? Encryption.Decrypt(kGameKey, kAwesomeKey, savedCountDown) : string.Empty;
            }
            if (type == OFFER_TYPE.TWEET)
            {
                string savedCountDown = PlayerPrefs.GetString(kTweetCountdownPrefs, string.Empty);
                return savedCountDown != string.Empty ? Encryption.Decrypt(kGameKey, kAwesomeKey, savedCountDown) : string.Empty;
            }
            return string.Empty;
        }

        public bool HasGoodVersion()
        {
            string defaultVersion = Encryption.Encrypt(kGameKey, kAwesomeKey, "0");
            string encryptVersion = PlayerPrefs.GetString(kLastBadVersion, defaultVersion);
            string decryptVersion = Encryption.Decrypt(kGameKey, kAwesomeKey, encryptVersion);

            if (decryptVersion != kFrontEndVersion || decryptVersion == "0")
            {
                return true;
            }

            ForegroundManager.Instance.OpenPopupSpecial(POPUP.VERSION_NEED, Constants.GetSpecialInfo("version_need"), null, null, (string data) =>
                {
                    OpenAppStore.Open(kAppleID, kAndroidID);
                    return;
                }, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);

            return false;
        }

        public void DetectionEvent()
        {
            Debug.Log("DetectionEvent");
        }

        public bool IsBoosterExpiredCheatCatcher(BoosterType bType, DateTime acceptedTime, DateTime expiredTime)
        {

            if (acceptedTime != default(DateTime))
            {
                DateTime beforeTime = acceptedTime.AddSeconds(-60);
                DateTime currentTime = DateTime.UtcNow;

                if (currentTime < beforeTime)
                {
                    // too soon , shouldn't ever happen
                    return true;
                }
            }

            // checkforexpired
            DateTime allowedTimeRange = DateTime.UtcNow.AddSeconds(kAllowBoosterActivateAheadSec);
            bool isExpired = allowedTimeRange < expiredTime;
            if (isExpired)
            {
                return true;
            }

            return false;
        }
    }
}
