/*
 * Acts as the client-side gateway between the game and its REST server. Public wrapper methods
 * copy their arguments into instance fields and call ConnectToServer. ConnectToServer checks the
 * app or user credentials held in NetworkID, builds the matching URL and request object, and hands
 * the request to TimeManager to wait on. Each finished request comes back through OnCallSucceed or
 * OnCallFailed, which switch on the REST type, update PlayerPrefs, Constants, the offline cache
 * and the managers, and raise that call's static event. Ping checks, login, logout, session reset
 * and panel routing also live here, tied together by the _isOnline, _isSessionExpired and
 * _isReconnectionUnRegister flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net.NetworkInformation;
using LanlaTix;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Analytics;
using TALNETRO;

namespace TALNETRO
{
    public class NetworkCommunication
    {
        /// <summary>
        /// Raised by the ping callbacks with the ping result and REST.NONE; ReConnectionCallback
        /// raises it only when the device already holds full credentials.
        /// </summary>
        public static event Action<bool, REST> OnConnection;
        public static event Action OnLoginAppFinished;
        /// <summary>
        /// Raised after a successful login response unless that login was started by
        /// ReConnectionCallback; the login wrappers also raise it at once when told to use the
        /// cached session.
        /// </summary>
        public static event Action OnLoginGameFinished;

        /// <summary>
        /// OnWinnersReceived gets the Winner list mapped by SetWinnerLists; OnWinnersFailed fires
        /// when GET_WINNER fails or cannot be built.
        /// </summary>
        public static event Action<List<Winner>> OnWinnersReceived;
        public static event Action OnWinnersFailed;
        public static event Action<List<Mediation>> OnAdMediationInfoReturned;
        /// <summary>
        /// Receives the three parsed parts of the "user" section after PlatformSharedDataManager
        /// has synced them. OnUserInfoFailed also fires for failed GET_USER_START, GET_USER_POT and
        /// GET_USER_END calls and for a "user" section that cannot be parsed.
        /// </summary>
        public static event Action<UserInfo, UserRefInfo, UserDailyInfo> OnUserInfoSucceed;
        public static event Action OnUserInfoFailed;
        /// <summary>
        /// True after SetSwitchToFacebook stores the new identity, false when SWITCH_TO_FB fails.
        /// </summary>
        public static event Action<bool> OnSwitchFb;
        /// <summary>
        /// This success event is shared by GET_EARNED_LISTS and GET_REF_EARNED_LISTS, so the event
        /// itself does not say which list arrived; subscribers get the raw response text.
        /// </summary>
        public static event Action<string> OnEarnedListSucceed;
        public static event Action OnEarnedListFailed;
        public static event Action<string> OnPendingListSucceed;
        public static event Action OnPendingListFailed;

        /// <summary>
        /// Leaderboard and achievement success events carry the raw response text. The leaderboard
        /// pair covers both ADD_USER_SCORE_LB and ADD_USER_SCORE_PA_LB.
        /// </summary>
        public static event Action OnLeaderFailed;
        public static event Action<string> OnLeaderSucceed;
        public static event Action OnGetHighScoreFailed;
        public static event Action<string> OnGetHighScoreSucceed;
        public static event Action OnAddAchievementFailed;
        public static event Action<string> OnAddAchievementSucceed;
        public static event Action OnGetAchievementFailed;
        public static event Action<string> OnGetAchievementSucceed;

        public static event Action OnAddedCreditFailed;
        /// <summary>
        /// Both credit success events pass _gameNameAddCredit, the name chosen by the AddCredit
        /// overloads or AddAppBonusCredit, not the server response.
        /// </summary>
        public static event Action<string> OnAddedCreditSucceed;
        public static event Action OnAddedAppBonusCreditFailed;
        public static event Action<string> OnAddedAppBonusCreditSucceed;
        public static event Action OnCheckBonusCreditFailed;
        public static event Action<string> OnCheckBonusCreditSucceed;

        /// <summary>
        /// Raised with the daily deal response on success and with an empty string on failure, so
        /// listeners test for empty text.
        /// </summary>
        public static event Action<string> OnDaily;

        /// <summary>
        /// OnCountDownFailed is also raised by failed GET_USER_START and GET_USER_POT calls, so
        /// countdown listeners are released when start-up data never arrives.
        /// </summary>
        public static event Action OnCountDownSucceed;
        public static event Action OnCountDownFailed;
        /// <summary>
        /// Raised with the server's bundle version on success. On failure it receives the local
        /// Constants.BUNDLE_VERSION instead, so listeners get a version string either way.
        /// </summary>
        public static event Action<string> OnGetBundleVersion;
        /// <summary>
        /// Raised after the charities section is handled, after a failed GET_CHARITY and after a
        /// failed GET_USER_START.
        /// </summary>
        public static event Action OnCharityDone;
        public static event Action<string> OnCheckVersion;
        public static event Action OnGetProductInfo;
        public static event Action<string> OnGetTalnetroAds;

        /// <summary>
        /// These report only success (true) or failure (false). OnUpdatePot(true) follows every
        /// successful GET_ACTIVE_POT, even when AddPot rejected the pot dates.
        /// </summary>
        public static event Action<bool> OnBankDeposit;
        public static event Action<bool> OnBankWithdraw;
        public static event Action<bool> OnUpdatePot;
        public static event Action<bool> OnCashClaim;
        public static event Action<bool> OnEnterRefCode;
        public static event Action<bool> OnTransferTicket;
        public static event Action<string> OnGetTalnetroFreeStuff;

        /// <summary>
        /// Appended to most endpoint paths before the final identifier segment. A few paths are
        /// built without it, such as lstearned, bdeposit, bwithdraw, pclaim and pconv.
        /// </summary>
        const string SUFFIX = "_";

        /// <summary>
        /// Salts handed to the request classes. MD5_METHOD4_SALT goes only to ADD_CREDIT; MD5_SALT
        /// goes to score, achievement, app bonus credit, bank, claim and transfer requests.
        /// </summary>
        public const string MD5_SALT = "MD5_SALT_PLACEHOLDER";
        public const string MD5_METHOD4_SALT = "MD5_METHOD4_SALT_PLACEHOLDER";
        /// <summary>
        /// Prefix joined to the winner image paths in SetWinnerLists.
        /// </summary>
        public const string WINNERS_DOMAIN = "https://www.draw-service.example";
        public const string TEST_LOCAL_HOST = "http://localhost:8080";
        public const string LIVE_SERVER = "https://rest.draw-service.example";

        /// <summary>
        /// Readonly base of every REST URL, reached through restDomain; it is fixed at type
        /// initialization.
        /// </summary>
        public static readonly string _currenServer = LIVE_SERVER;

        /// <summary>
        /// Booster type chosen by AddAndActivateBooster and sent, as its enum name, when
        /// ADD_AND_ACTIVATE_BOOSTER is built.
        /// </summary>
        BoosterType _boosterType;

        /// <summary>
        /// Each public wrapper writes the parameter fields it needs, and ConnectToServer reads them
        /// while it builds the request. There is one slot per parameter shared by all calls. Values
        /// persist between calls, and several wrappers keep the previous value when given an empty
        /// argument.
        /// </summary>
        string _email;
        string _password;
        string _guestId;
        string _eventId;
        string _gameId;
        string _birthday;
        string _issue;
        string _winnerId;
        string _name;
        string _lastName;
        string _resetEmail;
        string _refCode;
        string _nameAndLastNames;
        string _charityName;
        string _charityID;
        string _addCreditEvents;
        string _slots;
        string _gameNameAddCredit;
        string _winnerUserId;
        string _refFbId;

        /// <summary>
        /// -1 marks an unset number. The page fields stay -1 when no page is given, and LikeWinner
        /// sends its page only when above 0.
        /// </summary>
        int _eventType;
        int _winnerNum;
        int _talnetroPage;
        int _talnetroLikePage;

        /// <summary>
        /// _num is the credit count sent as text with the credit requests. _score is sent with
        /// every score request and stays -1 until a score is supplied.
        /// </summary>
        long _num;
        long _score;

        /// <summary>
        /// _transferAmount holds the still-encrypted ticket amount; it is decrypted only when
        /// TRANSFER_CASH is built, and it is cleared after either outcome.
        /// </summary>
        string _bankAmount;
        string _transferAmount;

        string _achievementData;

        /// <summary>
        /// While true, OnCallSucceed drops every response and CheckUserInfo stops reading sections.
        /// LoginGameSucceed and the reset paths clear it.
        /// </summary>
        bool _isSessionExpired;
        /// <summary>
        /// Set by two of the ping callbacks and by every request outcome: true on success, false on
        /// failure. AddAndActivateBooster reads it to choose the online or offline path.
        /// </summary>
        bool _isOnline;
        /// <summary>
        /// Set when ReConnectionCallback finds incomplete credentials and starts a fresh login.
        /// LoginGameSucceed consumes it to reload user data instead of raising OnLoginGameFinished.
        /// </summary>
        bool _isReconnectionUnRegister;

        /// <summary>
        /// Each field holds only the latest callback, so a second check started before the first
        /// ping answers replaces the first callback.
        /// </summary>
        Action<bool> _customCallbackWithReturn;
        Action _customCallback;

        public bool isSessionExpired
        {
            get { return _isSessionExpired; }
            set { _isSessionExpired = value; }
        }

        /// <summary>
        /// The nested class holds the single instance, so it is created by the runtime's type
        /// initialization no later than the first read of Instance. The private constructor blocks
        /// other instances.
        /// </summary>
        private class Nested
        {
            internal static readonly NetworkCommunication instance = new NetworkCommunication();
        }

        public static NetworkCommunication Instance
        {
            get { return Nested.instance; }
        }

        /// <summary>
        /// Fields not set here start as null: _slots, _gameNameAddCredit, _refFbId, _bankAmount,
        /// _transferAmount and _achievementData. The IsNullOrEmpty checks in ConnectToServer and
        /// OnCallSucceed treat null as empty.
        /// </summary>
        NetworkCommunication()
        {
            _boosterType = BoosterType.NONE;

            _email = string.Empty;
            _password = string.Empty;
            _guestId = string.Empty;
            _eventId = string.Empty;
            _gameId = string.Empty;
            _birthday = string.Empty;
            _issue = string.Empty;
            _winnerId = string.Empty;
            _name = string.Empty;
            _lastName = string.Empty;
            _resetEmail = string.Empty;
            _refCode = string.Empty;
            _nameAndLastNames = string.Empty;
            _charityName = string.Empty;
            _charityID = string.Empty;
            _addCreditEvents = string.Empty;

            _eventType = -1;
            _winnerNum = -1;
            _talnetroPage = -1;
            _talnetroLikePage = -1;

            _winnerUserId = string.Empty;

            _num = -1;
            _score = -1;

            _isSessionExpired = false;
            _isOnline = false;
            _isReconnectionUnRegister = false;
        }

        ~NetworkCommunication()
        {
        }

        /// <summary>
        /// True when each of AppID, AppToken, UserAccessToken and UserID differs from the empty
        /// string. User-level requests in ConnectToServer fail without a request when it is false;
        /// app-level requests need only AppID and AppToken.
        /// </summary>
        public bool registered
        {
            get { return NetworkID.AppID != string.Empty && NetworkID.AppToken != string.Empty && NetworkID.UserAccessToken != string.Empty && NetworkID.UserID != string.Empty; }
        }

        public string userId
        {
            get { return NetworkID.UserID; }
        }

        /// <summary>
        /// Base of every request URL, as in restDomain + "/pot/get" + SUFFIX.
        /// </summary>
        public string restDomain
        {
            get { return _currenServer + "/wgr/rest"; }
        }

        /// <summary>
        /// The guest id set here is sent with the LOGIN_FB and REGISTER_EMAIL requests.
        /// </summary>
        public string setGuestId
        {
            set { _guestId = value; }
        }

        public bool isOnline
        {
            get { return _isOnline; }
            set { _isOnline = value; }
        }

        /// <summary>
        /// Maps an event id to a category number by substring match, testing in order and returning
        /// the first hit, or 0 when nothing matches. "user_bonus_sp" is tested before "user_bonus"
        /// because the shorter pattern is contained in the longer. So "user_bonus_sp26" gives 1,
        /// while "user_bonus_daily" gives 7. An id containing "-Challenge" gives 1 even if it also
        /// holds a later pattern.
        /// </summary>
        public int GetSpecialEvent(string eventId)
        {
            var toFilter = 0;

            if (eventId.IndexOf("-Challenge") > -1)
            {
                toFilter = 1;
            }
            else if (eventId.IndexOf("AdMediation") > -1)
            {
                toFilter = 2;
            }
            else if (eventId.IndexOf("user_referral") > -1)
            {
                toFilter = 3;
            }
            else if (eventId.IndexOf("user_daily_deal") > -1)
            {
                toFilter = 4;
            }
            else if (eventId.IndexOf("user_bonus_sp") > -1)
            {
                toFilter = 1;
            }
            else if (eventId.IndexOf("user_bonus") > -1)
            {
                toFilter = 7;
            }
            else if (eventId.IndexOf("-CharacterBonus") > -1)
            {
                toFilter = 7;
            }
            else if (eventId.IndexOf("slot_winning_losing") > -1)
            {
                toFilter = 10;
            }
            else if (eventId.IndexOf("rewards") > -1)
            {
                toFilter = 12;
            }

            return toFilter;
        }

        public string GetUniqueIdentifier()
        {
            // The device identifier becomes the last URL segment of the app registration request.
            return SystemInfo.deviceUniqueIdentifier;
        }

        /// <summary>
        /// Returns the text of the first network interface whose physical address is not empty, or
        /// "NO_MAC_ID" when each interface reports an empty address.
        /// </summary>
        private string GetMacAddress()
        {
            var allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (var ni in allNetworkInterfaces)
            {
                var physicalAddress = ni.GetPhysicalAddress();

                if (physicalAddress.ToString() != string.Empty)
                {
                    return physicalAddress.ToString();
                }
            }

            return "NO_MAC_ID";
        }

        /// <summary>
        /// Passes false, so the app id and token survive; the device stays registered at app level
        /// and can log in again without RegisterApp.
        /// </summary>
        public void ForceLogout(PANEL toPanel = PANEL.LOGIN_CHOICE)
        {
            Logout(false, toPanel);
        }

        /// <summary>
        /// Hides the loader. In the MAIN scene it then shows the no-internet popup, and closing the
        /// popup logs out to LOGIN_CHOICE; outside MAIN nothing is shown. SINGLE_GAME_PLATFORM only
        /// picks which scene manager reports the current scene.
        /// </summary>
        public void FailedTimeoutLogin()
        {
            ForegroundManager.Instance.HideLoader();
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null,
                    delegate (string type)
                    {
                        Logout(false, PANEL.LOGIN_CHOICE);
                    });
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null,
                        delegate (string type)
                        {
                            Logout(false, PANEL.LOGIN_CHOICE);
                        });
                }
            }
        }

        /// <summary>
        /// Unlike FailedTimeoutLogin, this leaves the loader visible and picks the route only when
        /// the popup closes. A stored guest user is forced to the GUEST login type and sent to
        /// REGISTER_CHOICE. Anyone else is logged out only while the INTRO or LOGIN_CHOICE panel is
        /// open; on other panels the popup closes with no further step.
        /// </summary>
        public void FailedTimeoutLoginUser()
        {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null,
                   delegate (string type)
                   {
                       if (PlayerPrefs.GetInt("BigTimeGuestUser", 0) == 1)
                       {
                           if (LoginManager.Instance.loginType != LOGIN_TYPE.GUEST)
                           {
                               LoginManager.Instance.loginType = LOGIN_TYPE.GUEST;
                           }
                           if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                           {
                               if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                               {
                                   PanelManager.Instance.OpenPanel(PANEL.REGISTER_CHOICE);
                               }
                               else
                               {
                                   PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.REGISTER_CHOICE);
                               }
                           }
                           else
                           {
                               if (SceneManager.Instance.currentScene == SCENE.MAIN)
                               {
                                   PanelManager.Instance.OpenPanel(PANEL.REGISTER_CHOICE);
                               }
                               else
                               {
                                   SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.REGISTER_CHOICE);
                               }
                           }
                       }
                       else if (PanelManager.Instance.type == PANEL.INTRO ||
                           PanelManager.Instance.type == PANEL.LOGIN_CHOICE)
                       {
                           Logout(false, PANEL.LOGIN_CHOICE);
                       }
                   });
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null,
                        delegate (string type)
                        {
                            if (PlayerPrefs.GetInt("BigTimeGuestUser", 0) == 1)
                            {
                                if (LoginManager.Instance.loginType != LOGIN_TYPE.GUEST)
                                {
                                    LoginManager.Instance.loginType = LOGIN_TYPE.GUEST;
                                }
                                if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                                {
                                    if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                                    {
                                        PanelManager.Instance.OpenPanel(PANEL.REGISTER_CHOICE);
                                    }
                                    else
                                    {
                                        PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.REGISTER_CHOICE);
                                    }
                                }
                                else
                                {
                                    if (SceneManager.Instance.currentScene == SCENE.MAIN)
                                    {
                                        PanelManager.Instance.OpenPanel(PANEL.REGISTER_CHOICE);
                                    }
                                    else
                                    {
                                        SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.REGISTER_CHOICE);
                                    }
                                }
                            }
                            else if (PanelManager.Instance.type == PANEL.INTRO ||
                                PanelManager.Instance.type == PANEL.LOGIN_CHOICE)
                            {
                                Logout(false, PANEL.LOGIN_CHOICE);
                            }
                        });
                }
            }
        }

        /// <summary>
        /// With isexpired the restart is immediate. Otherwise an error popup is shown first, and
        /// the restart runs when the popup is closed.
        /// </summary>
        public void DestroyAllObjectsAndReStart(bool isexpired = false)
        {
            if (isexpired == true)
            {
                RetryAtIntro();
            }
            else
            {
                PlatformDebugConsole.Print("Destroy");
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null,
                    delegate (string type)
                    {
                        RetryAtIntro();
                    });
            }
        }

        /// <summary>
        /// Runs a full reset that includes the app token, so the device must register again. The
        /// ping result then reaches OnConnection listeners through ConnectionCallback.
        /// </summary>
        void RetryAtIntro()
        {
            ResetAllData(true);
            _isSessionExpired = false;
            _isOnline = false;
            _isReconnectionUnRegister = false;
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                PlatformPanelManager.Instance.CleanupEvents();
            }
            else
            {
                SceneManager.Instance.CleanupEvents();
            }
            
            PlatformDebugConsole.Print("RetryAtIntro");
            CheckConnection();
        }

        /// <summary>
        /// Clears the shared current user before ResetAllData wipes the local identity. It then
        /// opens the given panel, switching to the MAIN scene first when needed.
        /// </summary>
        void Logout(bool resetAppToken = false, PANEL panel = PANEL.LOGIN_CHOICE)
        {
            PlatformSharedDataManager.Instance.LogOutCurrentUser();
            ResetAllData(resetAppToken);
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(panel);
                }
                else
                {
                    PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, panel);
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(panel);
                }
                else
                {
                    SceneManager.Instance.SwitchScene(SCENE.MAIN, panel);
                }
            }
        }

        /// <summary>
        /// Wipes the logged-in user: ids, access token, stored email, password and Facebook flag,
        /// guest id, profile, character, first-play flags, connection flags, the offline cache and
        /// pending challenges. With resetAppToken the app id and token go too, so every request
        /// fails its prerequisite check until RegisterApp succeeds again. Without it, app-level
        /// calls still work.
        /// </summary>
        public void ResetAllData(bool resetAppToken = false)
        {
            
            if (resetAppToken == true)
            {
                NetworkID.AppID = string.Empty;
                NetworkID.AppToken = string.Empty;
            }

            // The guest id is blanked, but the BigTimeGuestUser flag is left untouched.
            // ReConnectionCallback and the failure routes therefore still read the device as a
            // guest user.
            PlayerPrefs.SetString("BigTimeGuestID", string.Empty);
            NetworkID.UserID = string.Empty;
            NetworkID.UserAccessToken = string.Empty;
            PlayerPrefs.DeleteKey("BigTimeFacebookUser");
            PlayerPrefs.DeleteKey("BigTimeEmail");
            PlayerPrefs.DeleteKey("BigTimePassword");
            FacebookManager.Instance.CallFBLogout();
            _guestId = string.Empty;
            ForegroundManager.Instance.stripPanel.ResetValue();
            PlayerProfile.ResetParams();
            // The character resets to Frendal in both the saved preference and the live profile,
            // and the tracker's character id becomes 0.
            PlayerPrefs.SetString("BigTimePlayerPreferredCharacter", CHARACTER.Frendal.ToString());
            GamePlayTracker.Instance.CharacterID = 0;
            PlayerProfile.currentCharacter = CHARACTER.Frendal;
            Constants.IS_SEND_CACHE_DATA = false;
            Constants.IS_FIRST_PLAY = true;
            Constants.LAST_WORLD = false;
            _isOnline = false;
            _isSessionExpired = false;
            _isReconnectionUnRegister = false;
            OfflineCache.Instance.ClearData("bigtime-offline");
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                PlatformPanelManager.Instance.ClearChallenge();
            }
            else
            {
                SceneManager.Instance.ClearChallenge();
            }
        }

        /// <summary>
        /// Shows the loader and pings. ReConnectionCallback then either logs an unregistered device
        /// back in or reports the result through OnConnection.
        /// </summary>
        public void Reconnect()
        {
            ForegroundManager.Instance.ShowLoader(true, false);
            TimeManager.Instance.StartPing(ReConnectionCallback);
        }

        /// <summary>
        /// The callback receives the raw ping result; unlike the other checks, this path leaves
        /// isOnline unchanged.
        /// </summary>
        public void CheckConnectionWithCallbackAndReturn(Action<bool> callback = null, float timeout = 1f)
        {
            _customCallbackWithReturn = callback;
            TimeManager.Instance.StartPing(ConnectionCallbackReturnConnection, timeout);
        }

        /// <summary>
        /// The callback takes no argument, so it must read isOnline, which ConnectionCallbackCustom
        /// updates just before calling it.
        /// </summary>
        public void CheckConnectionWithCallback(Action callback = null, float timeout = 1f)
        {
            _customCallback = callback;
            TimeManager.Instance.StartPing(ConnectionCallbackCustom, timeout);
        }

        public void CheckConnection()
        {
            TimeManager.Instance.StartPing(ConnectionCallback);
        }

        /// <summary>
        /// Records the ping result, then checks credentials. If any credential is missing it reruns
        /// the whole login whatever the ping said: LoginApp, then LoginUser with the type given by
        /// the stored flags, checking guest first, then Facebook, else email with a new EmailInfo.
        /// The _isReconnectionUnRegister flag makes LoginGameSucceed reload user data afterwards.
        /// When credentials are complete, only OnConnection is raised.
        /// </summary>
        public void ReConnectionCallback(bool isConnect)
        {
            
            _isOnline = isConnect;
            if (registered == false)
            {
                _isReconnectionUnRegister = true;
                LoginManager.Instance.LoginApp(delegate ()
                {
                    if (PlayerPrefs.GetInt("BigTimeGuestUser", 0) == 1)
                    {
                        LoginManager.Instance.LoginUser(LOGIN_TYPE.GUEST, null, true);
                    }
                    else if (PlayerPrefs.GetInt("BigTimeFacebookUser", 0) == 1)
                    {
                        LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, true);
                    }
                    else
                    {
                        LoginManager.Instance.LoginUser(LOGIN_TYPE.EMAIL, new EmailInfo(), true);
                    }
                }, true);
            }
            else if (OnConnection != null)
            {
                OnConnection(_isOnline, REST.NONE);
            }
        }

        void ConnectionCallback(bool isConnect)
        {
                  
            _isOnline = isConnect;
            if (OnConnection != null)
            {               
                OnConnection(_isOnline, REST.NONE);
            }
        }

        void ConnectionCallbackCustom(bool isConnect)
        {
            _isOnline = isConnect;
            if (_customCallback != null)
            {
                _customCallback();
            }
        }

        void ConnectionCallbackReturnConnection(bool isConnect)
        {
            if (_customCallbackWithReturn != null)
            {
                _customCallbackWithReturn(isConnect);
            }
        }

        /// <summary>
        /// The wrappers without parameters only start their request; results come back through
        /// OnCallSucceed or OnCallFailed and the events those raise.
        /// </summary>
        public void RegisterApp()
        {
            ConnectToServer(REST.REGISTER_APP);
        }

        public void GetAssetBundle()
        {
            ConnectToServer(REST.GET_BUNDLE);
        }

        public void AssetBundleLoaded()
        {
            ConnectToServer(REST.BUNDLE_LOADED);
        }

        public void GetCharity()
        {
            ConnectToServer(REST.GET_CHARITY);
        }

        public void CheckAppVersion()
        {
            ConnectToServer(REST.CHECK_APP_VERSION);
        }

        public void GetProductInfo()
        {
            ConnectToServer(REST.GET_PROD_INFO);
        }

        public void GetTalnetroAdsInfo()
        {
            ConnectToServer(REST.GET_TALNETRO_ADS);
        }

        public void GetTalnetroFreeStuffData()
        {
            ConnectToServer(REST.GET_TALNETRO_FS);
        }


        /// <summary>
        /// The stored name and id are sent by UPDATE_CHARITY; a successful update raises no event.
        /// </summary>
        public void UpdateCharity(string name, string id)
        {
            _charityName = name;
            _charityID = id;
            ConnectToServer(REST.UPDATE_CHARITY);
        }

        /// <summary>
        /// With isCache the server is skipped and OnLoginGameFinished is raised at once, so the
        /// caller must already hold valid credentials from an earlier session.
        /// </summary>
        public void LoginWithFacebook(bool isCache = false)
        {
            if (isCache == true)
            {
                if (OnLoginGameFinished != null)
                {
                    OnLoginGameFinished();
                }
            }
            else
            {
                ConnectToServer(REST.LOGIN_FB);
            }
        }

        public void SwitchUserToFacebook()
        {
            ConnectToServer(REST.SWITCH_TO_FB);
        }
        
        public void LogoutUser()
        {
            ConnectToServer(REST.LOGOUT);
        }

        public void TutorialSaw()
        {
            ConnectToServer(REST.TUTORIAL_SAW);
        }

        public void AgreeToTermsAndSubmitAge(string birthday)
        {
            _birthday = birthday;
            ConnectToServer(REST.AGREEMENT);
        }

        public void RegisterWithEmail(string name, string lastName, string email, string password)
        {
            _name = name;
            _lastName = lastName;
            _email = email;
            _password = password;
            ConnectToServer(REST.REGISTER_EMAIL);
        }

        public void LoginWithEmail(string email, string password, bool isCache = false)
        {
            // The credentials are stored even on the cached path, because LoginGameSucceed
            // persists _email and the encrypted _password after a later server login.
            _email = email;
            _password = password;
            if (isCache == true)
            {
                if (OnLoginGameFinished != null)
                {
                    OnLoginGameFinished();
                }
            }
            else
            {
                ConnectToServer(REST.LOGIN_EMAIL);
            }
        }

        public void LoginWithGuest(bool isCache = false)
        {
            if (isCache == true)
            {
                if (OnLoginGameFinished != null)
                {
                    OnLoginGameFinished();
                }
            }
            else
            {
                ConnectToServer(REST.LOGIN_GUEST);
            }
        }

        public void GetUserStart()
        {
            // _eventType goes into the start request as the text "1". The shared user is set only
            // when credentials are complete. If they are not, the request fails at once and
            // OnCallFailed falls back to cached pots and raises the user, countdown and charity
            // events.
            _eventType = 1;
            if (registered == true)
            {
                PlatformSharedDataManager.Instance.SetCurrentUser(NetworkID.AppID, NetworkID.AppToken, NetworkID.UserID, NetworkID.UserAccessToken);
            }
            ConnectToServer(REST.GET_USER_START);
        }

        public void GetUserEnd()
        {
            // Without full credentials these wrappers return silently and raise no event, unlike
            // GetUserStart.
            if (registered == false)
            {
                return;
            }
            ConnectToServer(REST.GET_USER_END);
        }

        public void GetUserPot()
        {
            if (registered == false)
            {
                return;
            }
            ConnectToServer(REST.GET_USER_POT);
        }

        public void GetUserInfo()
        {
            if (registered == false)
            {
                return;
            }
            PlatformSharedDataManager.Instance.SetCurrentUser(NetworkID.AppID, NetworkID.AppToken, NetworkID.UserID, NetworkID.UserAccessToken);
            ConnectToServer(REST.GET_USER_INFO);
        }

        public void GetActivePots()
        {
            ConnectToServer(REST.GET_ACTIVE_POT);
        }

        public void GetCurrentCountDown()
        {
            ConnectToServer(REST.GET_CURRENT_COUNTDOWN);
        }

        public void GetAverageTicketAmt()
        {
            ConnectToServer(REST.GET_AVERAGE_TICKET);
        }

        /// <summary>
        /// An empty gameId and a score of -1 mean "keep the last value". For example, after
        /// AddUserScoreLB("g", 500), a call with no arguments sends 500 for "g" again. The request
        /// type used is ADD_USER_SCORE_PA_LB.
        /// </summary>
        public void AddUserScoreLB(string gameId = "", long score = -1)
        {
            if (gameId != string.Empty)
            {
                _gameId = gameId;
            }

            if (score != -1)
            {
                _score = score;
            }

            ConnectToServer(REST.ADD_USER_SCORE_PA_LB);
        }

        /// <summary>
        /// The read request also carries the last stored score, since the field is shared with
        /// AddUserScoreLB.
        /// </summary>
        public void GetUserScoreLB(string gameId = "")
        {
            if (gameId != string.Empty)
            {
                _gameId = gameId;
            }

            ConnectToServer(REST.GET_USER_SCORE_PA_LB);
        }

        /// <summary>
        /// Empty data returns at once with no event. The request is sent only when
        /// SINGLE_GAME_PLATFORM is true; otherwise the data and game id are stored, but no call or
        /// event follows.
        /// </summary>
        public void AddUserAchievement(string gameId = "", string data = "")
        {
            if (data == string.Empty)
            {
                return;
            }

            _achievementData = data;
            if (gameId != string.Empty)
            {
                _gameId = gameId;
            }

            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                ConnectToServer(REST.ADD_USER_ACHIEVEMENT);
            }
        }

        public void GetUserAchievement(string gameId = "")
        {
            if (gameId != string.Empty)
            {
                _gameId = gameId;
            }

            ConnectToServer(REST.GET_USER_ACHIEVEMENT);
        }

        public void SecondaryBackup(string issue)
        {
            _issue = issue;
            ConnectToServer(REST.BACKUP);
        }

        /// <summary>
        /// A slots value of 0 or below is sent as an empty string, so AddCredit(g, e, 1, 3) sends
        /// "3" and AddCredit(g, e) sends "". Clearing _addCreditEvents selects the single-event
        /// form. _refCode is left as EnterReferralCode set it and goes out with the request.
        /// </summary>
        public void AddCredit(string gameId, string eventId, long num = 1, int slots = 0)
        {
            _gameId = gameId;
            _gameNameAddCredit = gameId;
            _eventId = eventId;
            _num = num;
            _slots = (slots <= 0) ? string.Empty : slots.ToString();
            _addCreditEvents = string.Empty;
            ConnectToServer(REST.ADD_CREDIT);
        }

        /// <summary>
        /// The string holds events joined by '&amp;', each with '|'-separated fields. Two or more
        /// events report the name "combo". A single event reports its sixth field, so
        /// "a|b|c|d|e|Game" gives "Game"; an event with fewer than six fields throws
        /// IndexOutOfRangeException. _gameId, _eventId and _num are not reset here, so the request
        /// carries the values from the last call that set them.
        /// </summary>
        public void AddCredit(string creditEvent)
        {
            _slots = string.Empty;
            _addCreditEvents = creditEvent;
            string[] events = creditEvent.Split('&');            
            if(events.Length > 1)
            {
                _gameNameAddCredit = "combo";
            }
            else
            {
                string[] arrContent = events[0].Split('|');
                _gameNameAddCredit = arrContent[5];
            }
            
            ConnectToServer(REST.ADD_CREDIT);
        }

        /// <summary>
        /// The code is stored in _refCode. If it ends with '!', a successful ADD_APP_BONUS_CREDIT
        /// also grants the invite tickets through UpdateRefTicket.
        /// </summary>
        public void AddAppBonusCredit(string gameId, string eventId, long num = 1, string code = "")
        {
            _gameId = gameId;
            _gameNameAddCredit = gameId;
            _eventId = eventId;
            _num = num;
            _slots = string.Empty;
            _addCreditEvents = string.Empty;
            _refCode = code;
            ConnectToServer(REST.ADD_APP_BONUS_CREDIT);
        }

        public void CheckReceivedBonusCredit(string gameId, string eventId, string code = "")
        {
            _gameId = gameId;
            _gameNameAddCredit = gameId;
            _eventId = eventId;
            ConnectToServer(REST.CHECK_BONUS_CREDIT);
        }

        /// <summary>
        /// Offline, the type is stored under BigTimeOfflineBoosterCache and the booster is built
        /// locally. While that key holds a type, SetBooster uses the cached booster instead of the
        /// server summary; an online activation clears the key.
        /// </summary>
        public void AddAndActivateBooster(BoosterType boosterType)
        {
            if (_isOnline == true)
            {
                _boosterType = boosterType;
                ConnectToServer(REST.ADD_AND_ACTIVATE_BOOSTER);
            }
            else
            {
                PlayerPrefs.SetInt("BigTimeOfflineBoosterCache", (int)boosterType);
                GetBoosterOffline(boosterType);
            }
        }

        /// <summary>
        /// A page of -1 means no page; both values are handed to the GetWinners request.
        /// </summary>
        public void GetWinners(int number, int page = -1)
        {
            _winnerNum = number;
            _talnetroPage = page;
            ConnectToServer(REST.GET_WINNER);
        }

        public void GetActiveBoosterSimple()
        {
            ConnectToServer(REST.GET_ACTIVE_BOOSTER_SIMPLE);
        }

        public void SubmitPushInformation()
        {
            ConnectToServer(REST.SUBMIT_PUSH_INFO);
        }

        /// <summary>
        /// The page is sent only when above 0. Liking needs a winner id and the access token as
        /// well as app credentials.
        /// </summary>
        public void LikeWinner(string winnerId, string winnerUserId, int page = -1)
        {
            _winnerId = winnerId;
            _talnetroLikePage = page;
            _winnerUserId = winnerUserId;
            ConnectToServer(REST.LIKE_WINNER);
        }

        public void ResetPasswordWithEmail(string email)
        {
            _resetEmail = email;
            ConnectToServer(REST.RESET_PASSWORD);
        }

        //Enter Referral Code
        public void EnterReferralCode(string code, string fbid = "")
        {
            // A code ending in '!' is an app bonus code. "ABC!" goes to AddCredit("Bonus",
            // "user_bonus"), while "ABC", null and "" go to ENTER_REF_CODE. The code stays in
            // _refCode so OnCallSucceed can tell which kind of success arrived.
            _refFbId = fbid;
            _refCode = code;
            var isAppBonus = false;
            if (_refCode != null && _refCode != string.Empty)
            {
                isAppBonus = (_refCode.LastIndexOf("!") == (_refCode.Length - 1));
            }

            if (isAppBonus == true)
            {
                AddCredit("Bonus", "user_bonus");
            }
            else
            {
                ConnectToServer(REST.ENTER_REF_CODE);
            }


        }

        public void AddPendingReferral(string nameAndLastNames)
        {
            // A successful call sets Constants.NEED_PENDING_UPDATE so the pending list is fetched
            // again.
            _nameAndLastNames = nameAndLastNames;
            ConnectToServer(REST.ADD_PENDING_REF);
        }

        public void GetEarnedList()
        {
            ConnectToServer(REST.GET_EARNED_LISTS);
        }

        public void GetEarnedReferralList()
        {
            ConnectToServer(REST.GET_REF_EARNED_LISTS);
        }

        public void GetPendingReferralList()
        {
            ConnectToServer(REST.GET_REF_PENDING_LISTS);
        }

        public void GetDailyBonus()
        {
            ConnectToServer(REST.DAILY_BONUS);
        }

        public void GetSocialText()
        {
            ConnectToServer(REST.SOCIAL_TEXT);
        }

        public void DepositBank(string amount)
        {
            // The amount text is sent as given with MD5_SALT; the outcome raises OnBankDeposit or
            // OnBankWithdraw.
            _bankAmount = amount;
            ConnectToServer(REST.DEPOSIT_BANK);
        }

        public void WithDrawBank(string amount)
        {
            _bankAmount = amount;
            ConnectToServer(REST.WITHDRAW_BANK);
        }

        public void CashClaim()
        {
            // Claims the whole current cash balance, which ConnectToServer records as withdrawn
            // before sending.
            ConnectToServer(REST.CASH_CLAIM);
        }

        public void TransferCash(string cashEncrypt = "")
        {
            // Expects the encrypted ticket amount. An empty value fails at once with
            // OnTransferTicket(false).
            _transferAmount = cashEncrypt;
            ConnectToServer(REST.TRANSFER_CASH);
        }

        /// <summary>
        /// Builds and starts one request. Each case first checks its prerequisites, either app
        /// level (AppID and AppToken) or user level (registered); if they are missing, no request
        /// is built and the failure path runs. Otherwise the URL is restDomain plus an endpoint
        /// path, usually SUFFIX, and often the user id, and the request object is built from the
        /// current parameter fields. REST types without a case return with no request and no event.
        /// </summary>
        void ConnectToServer(REST restType)
        {
            var url = string.Empty;
            var isConnectionError = false;
            NetworkRequest netRequest = null;
            
            switch (restType)
            {
                case REST.REGISTER_APP:
                    // App registration needs no prior credentials and ends its URL with the device
                    // identifier. It is the only request built with false as the last argument.
                    url = restDomain + "/app/al" + SUFFIX + "/" + GetUniqueIdentifier();
                    netRequest = new RegisterApp(restType, url, false);
                    break;
                case REST.GET_BUNDLE:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/version/getbv" + SUFFIX + "/" + "3.2.3";
                        netRequest = new GetAssetBundle(restType, url, true);
                    }
                    break;
                case REST.BUNDLE_LOADED:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/app/bundleused" + SUFFIX;
                        netRequest = new AssetBundleLoaded(restType, url, true);
                    }
                    break;
                case REST.CHECK_APP_VERSION:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/version/chkver/" + "1.0.9";
                        netRequest = new CheckVersion(restType, url, true);
                    }
                    break;
                case REST.GET_PROD_INFO:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/app/prodinfo/" + "1.0.9";
                        netRequest = new GetProductInfo(restType, url, true);
                    }
                    break;
                case REST.LOGIN_FB:
                    // Needs a current Facebook access token holding both a user id and a token
                    // string, plus app credentials. The Facebook user id goes into the URL and is
                    // saved to shared data before the request is built.
                    if (Facebook.Unity.AccessToken.CurrentAccessToken == null ||
                        string.IsNullOrEmpty(Facebook.Unity.AccessToken.CurrentAccessToken.UserId) == true ||
                        string.IsNullOrEmpty(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString) == true ||
                        string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/loginfb" + SUFFIX + "/" + Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
                        PlatformSharedDataManager.Instance.SavedFBUserID = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
                        netRequest = new LoginFB(restType, url, _guestId, true);
                    }
                    break;
                case REST.REGISTER_EMAIL:
                    // Email requests need a non-empty email, but the password is not checked here.
                    // Registration also sends the name, last name, password and the current guest
                    // id.
                    if (string.IsNullOrEmpty(_email) == true || string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/add" + SUFFIX + "/" + _email;
                        netRequest = new RegisterEmail(restType, url, _name, _lastName, _password, _guestId, true);
                    }
                    break;
                case REST.LOGIN_EMAIL:
                    if (string.IsNullOrEmpty(_email) == true || string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/login" + SUFFIX + "/" + _email;
                        netRequest = new LoginEmail(restType, url, _password, true);
                    }
                    break;
                case REST.LOGIN_GUEST:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/loginguest" + SUFFIX;
                        netRequest = new LoginGuest(restType, url, true);
                    }
                    break;
                case REST.AGREEMENT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/xtrupd" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new AgreementRest(restType, url, _birthday, true);
                    }
                    break;
                case REST.GET_USER_START:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/al" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetUserInfoStart(restType, url, _eventType.ToString(), true);
                    }
                    break;
                case REST.GET_USER_INFO:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/get" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetUserInfo(restType, url, true);
                    }
                    break;
                case REST.GET_USER_POT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/up" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetUserInfoPot(restType, url, true);
                    }
                    break;
                case REST.GET_USER_END:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/ub" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetUserInfoEnd(restType, url, true);
                    }
                    break;
                case REST.GET_ACTIVE_POT:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/pot/get" + SUFFIX;
                        netRequest = new GetActivePot(restType, url, true);
                    }
                    break;
                case REST.GET_AVERAGE_TICKET:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/draw/avg" + SUFFIX + "/talnetro-games-36";
                        netRequest = new GetAvgTickets(restType, url, true);
                    }
                    break;
                case REST.GET_CURRENT_COUNTDOWN:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/pot/countdown" + SUFFIX;
                        netRequest = new GetCountdown(restType, url, true);
                    }
                    break;
                case REST.GET_ACTIVE_BOOSTER_SIMPLE:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/userbooster/getsumm" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetBoosterSumm(restType, url, true);
                    }
                    break;
                case REST.ADD_AND_ACTIVATE_BOOSTER:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/userbooster/addact" + SUFFIX + "/" + NetworkID.UserID;
                        // The booster is sent as its enum name through ToString.
                        netRequest = new AddAndActivateBooster(restType, url, _boosterType.ToString(), true);
                    }
                    break;
                case REST.TUTORIAL_SAW:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/settutorial" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new TutorialSaw(restType, url, true);
                    }
                    break;

                case REST.GET_CHARITY:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/charity/get" + SUFFIX;
                        netRequest = new GetActiveCharity(restType, url, true);
                    }
                    break;

                case REST.UPDATE_CHARITY:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/updchar" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new UpdateUserCharity(restType, url, _charityName, _charityID, true);
                    }
                    break;

                case REST.ENTER_REF_CODE:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/setrefused" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new EnterReferralCode(restType, url, _refCode, _refFbId, true);
                    }
                    break;

                case REST.ADD_PENDING_REF:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/addpendref" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new AddPendingRef(restType, url, _nameAndLastNames, true);
                    }
                    break;

                case REST.GET_REF_EARNED_LISTS:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/lstearnedref" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetRefEarnedLists(restType, url, true);
                    }
                    break;

                case REST.GET_EARNED_LISTS:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/lstearned/" + NetworkID.UserID;
                        netRequest = new GetEarnedLists(restType, url, true);
                    }
                    break;

                case REST.GET_REF_PENDING_LISTS:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/lstpendref" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetRefPendingLists(restType, url, true);
                    }
                    break;

                case REST.DAILY_BONUS:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/deals/getDailyDealInfo" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetDailyBonus(restType, url, true);
                    }
                    break;

                case REST.GET_WINNER:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        // The URL ends in a slash with no id; the count and page go into the
                        // request object instead.
                        url = restDomain + "/winner/get" + SUFFIX + "/";
                        netRequest = new GetWinners(restType, url, _winnerNum, _talnetroPage, true);
                    }
                    break;

                case REST.LIKE_WINNER:
                    // Besides app credentials, liking needs a winner id and the user access token,
                    // but not full registration.
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true ||
                        string.IsNullOrEmpty(_winnerId) == true || string.IsNullOrEmpty(NetworkID.UserAccessToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/winner/like" + SUFFIX + "/" + _winnerId;
                        if (_talnetroLikePage > 0)
                        {
                            netRequest = new LikeWinner(restType, url, _winnerUserId, _talnetroLikePage.ToString(), true);
                        }
                        else
                        {
                            netRequest = new LikeWinner(restType, url, _winnerUserId, string.Empty, true);
                        }
                    }
                    break;

                case REST.ADD_USER_SCORE_LB:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/addscorelb" + SUFFIX + "/" + NetworkID.UserID;
                        // ADD_USER_SCORE_LB and ADD_USER_SCORE_PA_LB differ only in endpoint path.
                        // Both send the score as text, which is "-1" when no score was ever set.
                        netRequest = new AddUserScoreLB(restType, url, _score.ToString(), MD5_SALT, _gameId, true);
                    }
                    break;

                case REST.ADD_USER_SCORE_PA_LB:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/addscorepalb" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new AddUserScoreLB(restType, url, _score.ToString(), MD5_SALT, _gameId, true);
                    }
                    break;

                case REST.GET_USER_SCORE_PA_LB:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/getscorepalb" + SUFFIX + "/" + NetworkID.UserID;
                        // The read request receives the same score, salt and game id as the write
                        // request.
                        netRequest = new GetUserScoreLB(restType, url, _score.ToString(), MD5_SALT, _gameId, true);
                    }
                    break;

                case REST.ADD_USER_ACHIEVEMENT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/addusrachvmnt" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new AddUserAchievement(restType, url, _achievementData, MD5_SALT, _gameId, true);
                    }
                    break;

                case REST.GET_USER_ACHIEVEMENT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/getusrachvmnt" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new GetUserAchievement(restType, url, _gameId, true);
                    }
                    break;

                case REST.ADD_CREDIT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/credit/add" + SUFFIX + "/" + NetworkID.UserID;

                        // _addCreditEvents, when set, carries the combined events; the event id,
                        // count and game id are sent as well. _refCode and _slots go out too, and
                        // both are cleared when any request of any type completes.
                        netRequest = new AddCreditWithTime(restType, url, _addCreditEvents, _eventId, MD5_METHOD4_SALT, _num.ToString(), _gameId, _refCode, _slots, true);
                        
                        if (netRequest != null)
                        {
                            // An analytics event with Status "Sent" is recorded once the request
                            // object exists, before it is started.
                            Analytics.CustomEvent("AddCreditSuccessRate", new Dictionary<string, object>
                            {
                                { "Status", "Sent" }
                            });
                        }
                    }
                    break;

                case REST.ADD_APP_BONUS_CREDIT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/credit/add" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new AddAppBonusCredit(restType, url, _eventId, MD5_SALT, _num.ToString(), _gameId, _refCode, true);
                    }
                    break;

                case REST.CHECK_BONUS_CREDIT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/credit/check" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new CheckBonusCredit(restType, url, _eventId, _gameId, true);
                    }
                    break;

                case REST.SUBMIT_PUSH_INFO:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/pushn/adduser" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new SubmitPushNotification(restType, url, true);
                    }
                    break;

                case REST.RESET_PASSWORD:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/passchg" + SUFFIX;
                        netRequest = new ResetPassword(restType, url, _resetEmail, true);
                    }
                    break;

                case REST.SWITCH_TO_FB:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/switchfb" + SUFFIX + "/" + NetworkID.UserID;
                        // Falls back to the stored email when none is held in memory, as after a
                        // restart that used a cached login.
                        if (_email == null || _email == string.Empty)
                        {
                            _email = PlayerPrefs.GetString("BigTimeEmail", string.Empty);
                        }
                        netRequest = new SwitchToFacebook(restType, url, _email, true);
                    }
                    break;
                    
                case REST.LOGOUT:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/logout" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new Logout(restType, url, true);
                    }
                    break;

                case REST.SOCIAL_TEXT:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/dt/getsm";
                        netRequest = new SocialText(restType, url, true);
                    }
                    break;

                case REST.DEPOSIT_BANK:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/bdeposit/" + NetworkID.UserID;
                        netRequest = new BankDeposit(restType, url, _bankAmount, MD5_SALT, true);
                    }
                    break;

                case REST.WITHDRAW_BANK:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/user/bwithdraw/" + NetworkID.UserID;
                        netRequest = new BankWithDraw(restType, url, _bankAmount, MD5_SALT, true);
                    }
                    break;

                case REST.BACKUP:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/trace/manual" + SUFFIX;
                        netRequest = new RestBackup(restType, url, _issue, true);
                    }
                    break;

                case REST.CASH_CLAIM:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/tran/pclaim/" + NetworkID.UserID;
                        // The full balance is read and recorded locally as withdrawn through
                        // SetCashWithDraw before the server answers. It is then sent as text
                        // together with the stored cash email.
                        var claimAmountFloat = Constants.CASH_DATA.CashBalance;
                        Constants.CASH_DATA.SetCashWithDraw(claimAmountFloat);
                        netRequest = new CashClaim(restType, url, Constants.CASH_DATA.CashEmail, MD5_SALT, claimAmountFloat.ToString(), true);
                    }
                    break;
                case REST.TRANSFER_CASH:
                    if ((registered == false) || string.IsNullOrEmpty(_transferAmount) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/tran/pconv/" + NetworkID.UserID;
                        // Decrypts the stored amount with the file key and password; the plain
                        // ticket count is sent as text.
                        var transferTickets = Encryption.DecryptLong(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, _transferAmount);

						netRequest = new TransferTicket(restType, url, MD5_SALT, transferTickets.ToString(), true);
                    }
                    break;

                case REST.TEST:
                    if (registered == false)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        // TEST builds the same request as ADD_USER_SCORE_LB.
                        url = restDomain + "/user/addscorelb" + SUFFIX + "/" + NetworkID.UserID;
                        netRequest = new AddUserScoreLB(restType, url, _score.ToString(), MD5_SALT, _gameId, true);
                    }
                    break;
                case REST.GET_TALNETRO_ADS:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/winrads/getads/talnetro-games-36";
                        netRequest = new GetTalnetroAds(restType, url, true);
                    }
                    break;
                case REST.GET_TALNETRO_FS:
                    if (string.IsNullOrEmpty(NetworkID.AppID) == true || string.IsNullOrEmpty(NetworkID.AppToken) == true)
                    {
                        isConnectionError = true;
                    }
                    else
                    {
                        url = restDomain + "/winrads/getads/freestuff/talnetro-games-36";
                        netRequest = new GetFreeStuff(restType, url, true);
                    }
                    break;

                default:
                    // REST types without a case, such as NONE, end here silently, with no request
                    // and no failure event.
                    return;
            }

            if (netRequest != null)
            {
                // Start runs before the validity check. A request that CheckNullAndEmpty rejects
                // is dropped and treated like a missing prerequisite.
                netRequest.Start();
                if (netRequest.CheckNullAndEmpty() == false && isConnectionError == false)
                {
                    // Handlers are attached only to requests that passed the checks. TimeManager
                    // then drives WaitForRequest, and the outcome returns through OnCallSucceed or
                    // OnCallFailed.
                    netRequest.OnCallSucceed = OnCallSucceed;
                    netRequest.OnCallFailed = OnCallFailed;
                    TimeManager.Instance.AddTimer(netRequest.WaitForRequest());
                }
                else
                {
                    netRequest = null;
                    isConnectionError = true;
                }
            }

            if (isConnectionError == true)
            {
                // Failures found here are reported before ConnectToServer returns, so event
                // subscribers must be attached before the wrapper is called.
                OnCallFailed(restType, false);
            }
        }

        /// <summary>
        /// Grants the invite tickets. It marks the referral as used, then takes the draw points
        /// from the profile when CheckTicketSync accepts them, else from the offline cache. It adds
        /// INVITE_TICKET_AMOUNT and stores the total, encrypted, in the profile: 100 points with an
        /// invite amount of 50 stores 150. It then saves the offline cache and refreshes the ticket
        /// strip and, if it is open, the Account panel's buttons.
        /// </summary>
        void UpdateRefTicket()
        {
            Constants.IS_REF_DEVICE_USED = true;
            PlayerProfile.refUsed = true;
            var ownerDrawPoints = Encryption.DecryptLong(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, PlayerProfile.DrawPoints);
            long drawPoints;
            if (ForegroundManager.Instance.stripPanel.CheckTicketSync(ownerDrawPoints, -1))
            {
                drawPoints = ownerDrawPoints;
            }
            else
            {
                drawPoints = Encryption.DecryptLong(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, OfflineCache.Instance.Data.DrawPoints);

            }

            PlayerProfile.DrawPoints = Encryption.Encrypt(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, drawPoints + Constants.INVITE_TICKET_AMOUNT);
            OfflineCache.Instance.Save("bigtime-offline");
            ForegroundManager.Instance.stripPanel.UpdateTicketOnly(true);
            if (PanelManager.Instance.type == PANEL.ACCOUNT)
            {
                ((Account)PanelManager.Instance.currentPanel).UpdateButtons();
            }
        }

        /// <summary>
        /// Handles every successful response. The referral state is captured first and _refCode and
        /// _slots are cleared, so the cases below must use hadRefCode and isAppBonusCode. While the
        /// session is expired the response is dropped without marking the device online. Otherwise
        /// the device is marked online, the success is recorded, and the REST type picks the parser
        /// or event.
        /// </summary>
        void OnCallSucceed(REST type, string data)
        {
            var hadRefCode = false;
            var isAppBonusCode = false;
            // A code ending in '!' marks an app bonus: "XY!" sets both flags, while "XY" sets only
            // hadRefCode.
            if (_refCode != string.Empty)
            {
                hadRefCode = true;
                isAppBonusCode = _refCode.LastIndexOf('!') == (_refCode.Length - 1);
            }

            _refCode = string.Empty;
            _slots = string.Empty;
            if (_isSessionExpired)
            {
                return;
            }
            _isOnline = true;
            NetworkListener.Instance.RecordSuccessfulCall();
            PlatformDebugConsole.Print("type = " + type + " return data length " + (data == null ? 0 : data.Length));
            switch (type)
            {
                case REST.REGISTER_APP:
                    if (OnLoginAppFinished != null)
                    {
                        OnLoginAppFinished();
                    }
                    break;
                case REST.GET_BUNDLE:
                    if (OnGetBundleVersion != null)
                    {
                        OnGetBundleVersion(data);
                    }
                    break;
                case REST.CHECK_APP_VERSION:
                    if (OnCheckVersion != null)
                    {
                        OnCheckVersion(data);
                    }
                    break;
                case REST.GET_PROD_INFO:
                    // Product info is applied before OnGetProductInfo, so listeners see the new
                    // score factor and ad lists.
                    SetProductInformation(data);
                    if (OnGetProductInfo != null)
                    {
                        OnGetProductInfo();
                    }
                    break;
                case REST.GET_TALNETRO_ADS:
                    if (OnGetTalnetroAds != null)
                    {
                        OnGetTalnetroAds(data);
                    }
                    break;
                case REST.GET_TALNETRO_FS:
                    if (OnGetTalnetroFreeStuff != null)
                    {
                        OnGetTalnetroFreeStuff(data);
                    }
                    break;

                case REST.BUNDLE_LOADED:
                    break;

                case REST.LOGIN_FB:
                    // Facebook logins pass true so LoginGameSucceed stores the Facebook flags.
                    // Email, registration and guest logins pass false and are told apart by
                    // LoginManager.loginType.
                    LoginGameSucceed(data, true);
                    break;

                case REST.REGISTER_EMAIL:
                case REST.LOGIN_EMAIL:
                case REST.LOGIN_GUEST:
                    LoginGameSucceed(data, false);
                    break;
                case REST.AGREEMENT:
                    break;
                case REST.GET_USER_START:
                    // The start, pot and end responses are dictionaries of named sections handled
                    // by CheckUserInfo. GET_USER_INFO is handled as the "user" section alone.
                    CheckUserInfo(data);
                    break;
                case REST.GET_USER_INFO:
                    SetAllData("user", data);
                    break;
                case REST.GET_USER_POT:
                    CheckUserInfo(data);
                    break;
                case REST.GET_USER_END:
                    CheckUserInfo(data);
                    break;
                case REST.GET_ACTIVE_POT:
                    var potData = JsonConvert.DeserializeObject<PotData[]>(data);
                    // Passing true makes AddPot also request the countdown once the pots are
                    // accepted.
                    AddPot(potData, true);
                    if (OnUpdatePot != null)
                    {
                        OnUpdatePot(true);
                    }
                    break;
                case REST.GET_AVERAGE_TICKET:
                    break;
                case REST.GET_CURRENT_COUNTDOWN:
                    SetAllData("countdown", data);
                    break;
                case REST.GET_ACTIVE_BOOSTER_SIMPLE:
                    SetBooster(false, data);
                    break;
                case REST.ADD_AND_ACTIVATE_BOOSTER:
                    SetBooster(true, data);
                    break;
                case REST.TUTORIAL_SAW:
                    break;

                case REST.GET_CHARITY:
                    SetAllData("charities", data);
                    break;

                case REST.UPDATE_CHARITY:
                    break;

                case REST.ENTER_REF_CODE:
                    // A plain referral without a Facebook id grants the tickets locally and raises
                    // no event. With a Facebook id, only OnEnterRefCode(true) is raised.
                    if (hadRefCode == true)
                    {
                        if (string.IsNullOrEmpty(_refFbId) == true)
                        {
                            UpdateRefTicket();
                        }
                        else if (OnEnterRefCode != null)
                        {
                            OnEnterRefCode(true);
                        }
                    }
                    break;

                case REST.ADD_PENDING_REF:
                    //To refresh pending list next time
                    Constants.NEED_PENDING_UPDATE = true;
                    break;

                case REST.GET_REF_EARNED_LISTS:
                    if (OnEarnedListSucceed != null)
                    {
                        OnEarnedListSucceed(data);
                    }
                    break;

                case REST.GET_EARNED_LISTS:
                    if (OnEarnedListSucceed != null)
                    {
                        OnEarnedListSucceed(data);
                    }
                    break;

                case REST.GET_REF_PENDING_LISTS:
                    if (OnPendingListSucceed != null)
                    {
                        OnPendingListSucceed(data);
                    }
                    break;

                case REST.DAILY_BONUS:
                    if (OnDaily != null)
                    {
                        OnDaily(data);
                    }
                    break;

                case REST.GET_WINNER:
                    SetWinnerLists(data);
                    break;

                case REST.LIKE_WINNER:
                    break;

                case REST.ADD_USER_SCORE_LB:
                case REST.ADD_USER_SCORE_PA_LB:
                    if (OnLeaderSucceed != null)
                    {
                        OnLeaderSucceed(data);
                    }
                    break;

                case REST.GET_USER_SCORE_PA_LB:
                    if (OnGetHighScoreSucceed != null)
                    {
                        OnGetHighScoreSucceed(data);
                    }
                    break;

                case REST.ADD_USER_ACHIEVEMENT:
                    if (OnAddAchievementSucceed != null)
                    {
                        OnAddAchievementSucceed(data);
                    }
                    break;

                case REST.GET_USER_ACHIEVEMENT:
                    if (OnGetAchievementSucceed != null)
                    {
                        OnGetAchievementSucceed(data);
                    }

                    break;

                case REST.ADD_CREDIT:
                    // A bonus code routed here through EnterReferralCode grants the invite tickets
                    // before the credit event is raised.
                    if (hadRefCode == true && isAppBonusCode == true)
                    {
                        UpdateRefTicket();
                    }
                    SetCreditsBasedOnAddCreditData(data);
                    if (OnAddedCreditSucceed != null)
                    {
                        // The event receives _gameNameAddCredit, which is still valid here because
                        // completion clears only _refCode and _slots.
                        OnAddedCreditSucceed(_gameNameAddCredit);
                    }
                    break;

                case REST.ADD_APP_BONUS_CREDIT:
                    if (hadRefCode == true && isAppBonusCode == true)
                    {
                        UpdateRefTicket();
                    }
                    if (OnAddedAppBonusCreditSucceed != null)
                    {
                        OnAddedAppBonusCreditSucceed(_gameNameAddCredit);
                    }
                    break;

                case REST.CHECK_BONUS_CREDIT:
                    if (OnCheckBonusCreditSucceed != null)
                    {
                        OnCheckBonusCreditSucceed(data);
                    }
                    break;

                case REST.SUBMIT_PUSH_INFO:
                    break;

                case REST.RESET_PASSWORD:
                    // After a password reset request succeeds, the user is taken back to the email
                    // login panel.
                    ReturnToEmail();
                    break;

                case REST.SWITCH_TO_FB:
                    SetSwitchToFacebook(data);
                    break;

                case REST.LOGOUT:
                    break;

                case REST.SOCIAL_TEXT:
                    break;

                case REST.DEPOSIT_BANK:
                    if (OnBankDeposit != null)
                    {
                        OnBankDeposit(true);
                    }
                    break;

                case REST.WITHDRAW_BANK:
                    if (OnBankWithdraw != null)
                    {
                        OnBankWithdraw(true);
                    }
                    break;

                case REST.BACKUP:
                    break;

                case REST.CASH_CLAIM:
                    if (OnCashClaim != null)
                    {
                        OnCashClaim(true);
                    }
                    break;
                case REST.TRANSFER_CASH:
                    _transferAmount = string.Empty;
                    if (OnTransferTicket != null)
                    {
                        OnTransferTicket(true);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles every failed response and every prerequisite failure found in ConnectToServer.
        /// It clears _refCode and _slots, marks the device offline and records the failure. Per
        /// REST type it then raises the failure form of the event or routes the user. Several cases
        /// pass fallback values so that waiting listeners can go on.
        /// </summary>
        void OnCallFailed(REST type, bool updateConnection)
        {
            _refCode = string.Empty;
            _slots = string.Empty;
            _isOnline = false;
            NetworkListener.Instance.RecordFailedCallToDb();
            switch (type)
            {
                case REST.REGISTER_APP:
                    // A failed app registration sends the user to the login choice only when no
                    // user id is held; with a user id the failure is ignored.
                    if (userId == string.Empty)
                    {
                        if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                        {
                            PlatformPanelManager.Instance.ClearAllCache();
                        }
                        else
                        {
                            SceneManager.Instance.ClearAllCache();
                        }
                        ReturnToLoginChoice();
                    }
                    break;
                case REST.GET_BUNDLE:
                    if (OnGetBundleVersion != null)
                    {
                        // Listeners receive the local bundle version in place of the server's.
                        OnGetBundleVersion(Constants.BUNDLE_VERSION.ToString());
                    }
                    break;
                case REST.CHECK_APP_VERSION:
                    if (OnCheckVersion != null)
                    {
                        OnCheckVersion(string.Empty);
                    }
                    break;
                case REST.GET_PROD_INFO:
                    // The empty string makes SetProductInformation restore the saved score factor,
                    // and OnGetProductInfo is still raised.
                    SetProductInformation(string.Empty);
                    if (OnGetProductInfo != null)
                    {
                        OnGetProductInfo();
                    }
                    break;
                case REST.GET_TALNETRO_ADS:
                    if (OnGetTalnetroAds != null)
                    {
                        OnGetTalnetroAds(string.Empty);
                    }
                    break;
                case REST.GET_TALNETRO_FS:
                    if (OnGetTalnetroFreeStuff != null)
                    {
                        OnGetTalnetroFreeStuff(string.Empty);
                    }
                    break;
                case REST.BUNDLE_LOADED:
                    break;

                case REST.REGISTER_EMAIL:
                case REST.LOGIN_FB:
                    PlatformDebugConsole.Print("**** Login Failed **");
                    // A failed Facebook login or email registration acts only in the MAIN scene.
                    // The cache is cleared, then a guest user goes to REGISTER_CHOICE and anyone
                    // else to LOGIN_CHOICE.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                    {
                        if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                        {
                            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                            {
                                PlatformPanelManager.Instance.ClearAllCache();
                            }
                            else
                            {
                                SceneManager.Instance.ClearAllCache();
                            }
                            if (PlayerPrefs.GetInt("BigTimeGuestUser", 0) == 1)
                            {
                                ReturnToRegisterChoice();
                            }
                            else
                            {
                                ReturnToLoginChoice();
                            }
                        }
                    }
                    else
                    {
                        if (SceneManager.Instance.currentScene == SCENE.MAIN)
                        {
                            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                            {
                                PlatformPanelManager.Instance.ClearAllCache();
                            }
                            else
                            {
                                SceneManager.Instance.ClearAllCache();
                            }
                            if (PlayerPrefs.GetInt("BigTimeGuestUser", 0) == 1)
                            {
                                ReturnToRegisterChoice();
                            }
                            else
                            {
                                ReturnToLoginChoice();
                            }
                        }
                    }
                    break;

                case REST.LOGIN_EMAIL:
                    // A failed email login returns to the email panel only in the MAIN scene.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                    {
                        if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                        {
                            PlatformPanelManager.Instance.ClearAllCache();
                            ReturnToEmail();
                        }
                    }
                    else
                    {
                        if (SceneManager.Instance.currentScene == SCENE.MAIN)
                        {
                            SceneManager.Instance.ClearAllCache();
                            ReturnToEmail();
                        }
                    }
                    break;

                case REST.LOGIN_GUEST:
                    // A failed guest login clears the cache and goes to LOGIN_CHOICE in any scene.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                    {
                        PlatformPanelManager.Instance.ClearAllCache();
                    }
                    else
                    {
                        SceneManager.Instance.ClearAllCache();
                    }
                    ReturnToLoginChoice();
                    break;
                case REST.AGREEMENT:
                    break;
                case REST.GET_USER_START:
                    // Without start-up data, the offline cached pots and average ticket are used
                    // when present. Draws are allowed and pots marked loaded, and the charity,
                    // countdown and user-info failure events release anything waiting on them.
                    if (OfflineCache.Instance.Data != null && OfflineCache.Instance.Data.PotManager != null && OfflineCache.Instance.Data.PotManager.AllPots != null)
                    {
                        Pots.Instance.AllPots = OfflineCache.Instance.Data.PotManager.AllPots;
                        Pots.Instance.AvgTicket = OfflineCache.Instance.Data.PotManager.AvgTicket;
                    }
                    Pots.Instance.AllowDraws = true;
                    Constants.IS_POT_LOADED = true;
                    if (OnCharityDone != null)
                    {
                        OnCharityDone();
                    }
                    if (OnCountDownFailed != null)
                    {
                        OnCountDownFailed();
                    }

                    if (OnUserInfoFailed != null)
                    {
                        OnUserInfoFailed();
                    }
                    break;
                case REST.GET_USER_INFO:
                    if (OnUserInfoFailed != null)
                    {
                        OnUserInfoFailed();
                    }
                    break;
                case REST.GET_USER_POT:

                    if (OnCountDownFailed != null)
                    {
                        OnCountDownFailed();
                    }

                    if (OnUserInfoFailed != null)
                    {
                        OnUserInfoFailed();
                    }
                    break;
                case REST.GET_USER_END:
                    if (OnUserInfoFailed != null)
                    {
                        OnUserInfoFailed();
                    }
                    break;
                case REST.GET_ACTIVE_POT:
                    if (OnUpdatePot != null)
                    {
                        OnUpdatePot(false);
                    }
                    break;
                case REST.GET_AVERAGE_TICKET:
                    break;
                case REST.GET_CURRENT_COUNTDOWN:
                    if (OnCountDownFailed != null)
                    {
                        OnCountDownFailed();
                    }
                    break;
                case REST.GET_ACTIVE_BOOSTER_SIMPLE:
                    break;
                case REST.ADD_AND_ACTIVATE_BOOSTER:
                    break;
                case REST.TUTORIAL_SAW:
                    break;
                case REST.GET_CHARITY:
                    if (OnCharityDone != null)
                    {
                        OnCharityDone();
                    }
                    break;
                case REST.UPDATE_CHARITY:
                    break;
                case REST.ENTER_REF_CODE:
                    // Only the Facebook referral path reports a failure; a plain referral failure
                    // raises no event.
                    if (string.IsNullOrEmpty(_refFbId) == false)
                    {
                        if (OnEnterRefCode != null)
                        {
                            OnEnterRefCode(false);
                        }
                    }
                    break;
                case REST.ADD_PENDING_REF:
                    break;
                case REST.GET_REF_EARNED_LISTS:
                    if (OnEarnedListFailed != null)
                    {
                        OnEarnedListFailed();
                    }
                    break;
                case REST.GET_EARNED_LISTS:
                    if (OnEarnedListFailed != null)
                    {
                        OnEarnedListFailed();
                    }
                    break;
                case REST.GET_REF_PENDING_LISTS:
                    if (OnPendingListFailed != null)
                    {
                        OnPendingListFailed();
                    }
                    break;
                case REST.DAILY_BONUS:
                    if (OnDaily != null)
                    {
                        OnDaily(string.Empty);
                    }
                    break;
                case REST.GET_WINNER:
                    if (OnWinnersFailed != null)
                    {
                        OnWinnersFailed();
                    }
                    break;
                case REST.LIKE_WINNER:
                    break;
                case REST.ADD_USER_SCORE_LB:
                case REST.ADD_USER_SCORE_PA_LB:
                    if (OnLeaderFailed != null)
                    {
                        OnLeaderFailed();
                    }
                    break;
                case REST.GET_USER_SCORE_PA_LB:
                    if (OnGetHighScoreFailed != null)
                    {
                        OnGetHighScoreFailed();
                    }
                    break;
                case REST.ADD_USER_ACHIEVEMENT:
                    if (OnAddAchievementFailed != null)
                    {
                        OnAddAchievementFailed();
                    }
                    break;
                case REST.GET_USER_ACHIEVEMENT:
                    if (OnGetAchievementFailed != null)
                    {
                        OnGetAchievementFailed();
                    }
                    break;
                case REST.ADD_CREDIT:
                    if (OnAddedCreditFailed != null)
                    {
                        OnAddedCreditFailed();
                    }
                    break;
                case REST.ADD_APP_BONUS_CREDIT:
                    if (OnAddedAppBonusCreditFailed != null)
                    {
                        OnAddedAppBonusCreditFailed();
                    }
                    break;
                case REST.CHECK_BONUS_CREDIT:
                    if (OnCheckBonusCreditFailed != null)
                    {
                        OnCheckBonusCreditFailed();
                    }
                    break;
                case REST.SUBMIT_PUSH_INFO:
                    break;
                case REST.RESET_PASSWORD:
                    break;
                case REST.SWITCH_TO_FB:
                    if (OnSwitchFb != null)
                    {
                        OnSwitchFb(false);
                    }
                    break;
                case REST.LOGOUT:
                    break;
                case REST.SOCIAL_TEXT:
                    break;
                case REST.DEPOSIT_BANK:
                    if (OnBankDeposit != null)
                    {
                        OnBankDeposit(false);
                    }
                    break;
                case REST.WITHDRAW_BANK:
                    if (OnBankWithdraw != null)
                    {
                        OnBankWithdraw(false);
                    }
                    break;
                case REST.BACKUP:
                    break;
                case REST.CASH_CLAIM:
                    if (OnCashClaim != null)
                    {
                        OnCashClaim(false);
                    }
                    break;
                case REST.TRANSFER_CASH:
                    _transferAmount = string.Empty;
                    if (OnTransferTicket != null)
                    {
                        OnTransferTicket(false);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Applies a successful login. It stores policy acceptance, the user id and the access
        /// token, calls StartTracking and StartUser on two managers after the id is set, and stores
        /// or clears the guest id. The login kind then decides which stored credentials remain.
        /// ReConnectionCallback and the timeout routes read these flags to choose how to log in
        /// again.
        /// </summary>
        void LoginGameSucceed(string dataSection, bool isFB)
        {
            var user = JsonConvert.DeserializeObject<User>(dataSection);

            if (user.policyAccepted == 1)
            {
                PlayerPrefs.SetInt("BigTimePlayerHasAgreedToTerms", 1);
            }
            else
            {
                PlayerPrefs.SetInt("BigTimePlayerHasAgreedToTerms", 0);
            }
            NetworkID.UserID = user.userId;
            SoomlaManager.Instance.StartTracking();
            FabricManager.Instance.StartUser();
            NetworkID.UserAccessToken = user.token;
            if (user.guestId != null)
            {
                _guestId = user.guestId;
                PlayerPrefs.SetString("BigTimeGuestID", user.guestId);
            }
            else
            {
                _guestId = string.Empty;
                PlayerPrefs.SetString("BigTimeGuestID", string.Empty);
            }

            if (isFB == true)
            {
                // Facebook login removes any stored email and password and sets the Facebook flag.
                PlayerPrefs.DeleteKey("BigTimeEmail");
                PlayerPrefs.DeleteKey("BigTimePassword");
                PlayerPrefs.SetInt("BigTimeFacebookUser", 1);
                PlayerPrefs.SetInt("BigTimeGuestUser", 0);
                LoginManager.Instance.loginType = LOGIN_TYPE.FACEBOOK;
            }
            else
            {
                // With isFB false, a guest login drops the stored email credentials. Any other
                // type is treated as email, with REGISTER_EMAIL turned into EMAIL, and the email
                // plus encrypted password are kept for later automatic login.
                if (LoginManager.Instance.loginType == LOGIN_TYPE.GUEST)
                {
                    PlayerPrefs.DeleteKey("BigTimeEmail");
                    PlayerPrefs.DeleteKey("BigTimePassword");
                    PlayerPrefs.SetInt("BigTimeFacebookUser", 0);
                    PlayerPrefs.SetInt("BigTimeGuestUser", 1);
                }
                else
                {
                    if (LoginManager.Instance.loginType == LOGIN_TYPE.REGISTER_EMAIL)
                    {
                        LoginManager.Instance.loginType = LOGIN_TYPE.EMAIL;
                    }
                    PlayerPrefs.SetString("BigTimeEmail", _email);
                    PlayerPrefs.SetString("BigTimePassword", Encryption.Encrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, _password));
                    PlayerPrefs.SetInt("BigTimeFacebookUser", 0);
                    PlayerPrefs.SetInt("BigTimeGuestUser", 0);
                }
            }
            _isSessionExpired = false;
            // Local tutorial flag 1 with server 0 sends TutorialSaw to the server. Local 0 with
            // server 1, or both 1, only updates the local flags. Both 0 leaves the first-time
            // tutorial in place.
            if (PlayerPrefs.GetInt("BigTimeShowedTutorials", 0) == 1 && user.tutorialviewed == 0)
            {
                TutorialSaw();
                PlayerPrefs.SetInt("BigTimeFirstTimeTutorial", 1);
                Constants.IS_FIRST_TIME_TUTORIAL = false;
            }
            else if (PlayerPrefs.GetInt("BigTimeShowedTutorials", 0) == 1 || user.tutorialviewed == 1)
            {
                PlayerPrefs.SetInt("BigTimeShowedTutorials", 1);
                PlayerPrefs.SetInt("BigTimeFirstTimeTutorial", 1);
                Constants.IS_FIRST_TIME_TUTORIAL = false;
            }
            // After a reconnection login, user data is reloaded here (start data on first play,
            // else user info) and the loader is hidden. OnLoginGameFinished is raised only for
            // ordinary logins.
            if (_isReconnectionUnRegister == true)
            {
                _isReconnectionUnRegister = false;
                if (Constants.IS_FIRST_PLAY == true)
                {
                    GetUserStart();
                }
                else
                {
                    GetUserInfo();
                }
                ForegroundManager.Instance.HideLoader();
            }
            else if (OnLoginGameFinished != null)
            {
                OnLoginGameFinished();
            }
        }


        /// <summary>
        /// Adopts the user returned by the switch: stored email credentials are removed and the
        /// Facebook flag is set. LoginManager.loginType and the guest id are left unchanged.
        /// </summary>
        void SetSwitchToFacebook(string responseData)
        {
            var user = JsonConvert.DeserializeObject<User>(responseData);
            PlayerPrefs.DeleteKey("BigTimeEmail");
            PlayerPrefs.DeleteKey("BigTimePassword");

            NetworkID.UserID = user.userId.ToString();
            SoomlaManager.Instance.StartTracking();
            FabricManager.Instance.StartUser();
            NetworkID.UserAccessToken = user.token;
            PlayerPrefs.SetInt("BigTimeFacebookUser", 1);
            PlayerPrefs.SetInt("BigTimeGuestUser", 0);

            if (OnSwitchFb != null)
            {
                OnSwitchFb(true);
            }
        }

        /// <summary>
        /// Maps each WinnerData to a Winner. A created time that does not match "yyyy-MM-dd
        /// HH:mm:ss" exactly becomes DateTime's default value. The flag path is left empty when no
        /// country is given.
        /// </summary>
        void SetWinnerLists(string responseData)
        {

            var winners = JsonConvert.DeserializeObject<List<WinnerData>>(responseData);
            var winnerLists = new List<Winner>();
            foreach (var winnerData in winners)
            {
                var winner = new Winner();

                winner.WinnerId = winnerData.winnerId;
                winner.WinnerUserId = winnerData.winnerUserId;
                winner.WinnerType = winnerData.winnerType;
                winner.NumLikes = winnerData.likes;
                winner.Level = winnerData.levelName;
                winner.Tickets = winnerData.winnerTotalCreditAtDraw;
                winner.Prize = winnerData.drawActualAmount;
                winner.Blurb = winnerData.blurb;
                DateTime drawTime;
                if (!DateTime.TryParseExact(winnerData.created, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out drawTime))
                {
                    drawTime = new DateTime();
                }
                winner.DrawTime = drawTime;
                // An empty fbId uses the hosted winner image, so both image fields then point at
                // the same file; otherwise the Facebook Graph picture for that id is used.
                if (winnerData.fbId == string.Empty)
                {
                    winner.FBImageLocation = WINNERS_DOMAIN + winnerData.winnerImage;
                }
                else
                {
                    winner.FBImageLocation = "https://graph.facebook.com/" + winnerData.fbId + "/picture?type=large";
                }
                winner.ImageLocation = WINNERS_DOMAIN + winnerData.winnerImage;
                winner.FirstName = winnerData.winnerName;
                winner.LastName = winnerData.winnerLastName;
                winner.FlagLocation = string.IsNullOrEmpty(winnerData.country) ? string.Empty : "https://www.draw-service.example/wgw/resources/img/flags/" + winnerData.country + ".png";
                winnerLists.Add(winner);
            }
            winners.Clear();
            winners = null;
            if (OnWinnersReceived != null)
            {
                OnWinnersReceived(winnerLists);
            }
        }

        /// <summary>
        /// Walks the sections of a start, pot or end response and passes each value, rendered back
        /// to JSON text, to SetAllData. A "-3" in a key is removed first, so "events-3" is handled
        /// as "events". "pot-3" instead shows the no-pot popup and marks pots loaded only when that
        /// popup closes. Processing stops if the session expires part way through.
        /// </summary>
        void CheckUserInfo(string data)
        {
            var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
            foreach (var keyValue in dict)
            {
                if (_isSessionExpired)
                {
                    break;
                }
                if (keyValue.Key.IndexOf("-3") > -1)
                {
                    var changedKey = keyValue.Key.Replace("-3", string.Empty);
                    if (changedKey == "pot")
                    {
                        ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_no_pot"), null, null,
                            delegate (string msg)
                            {
                                Constants.IS_POT_LOADED = true;
                            });
                    }
                    else
                    {
                        SetAllData(changedKey, keyValue.Value.ToString());
                    }
                }
                else
                {
                    SetAllData(keyValue.Key, keyValue.Value.ToString());
                }
            }
        }

        /// <summary>
        /// Parses one named data section and stores it in Constants, the managers or through
        /// events; unknown keys are ignored.
        /// </summary>
        void SetAllData(string key, string data)
        {
            PlatformDebugConsole.Print("**** SetAllData data = " + data);
            PlatformDebugConsole.Print("**** SetAllData key = " + key);
            switch (key)
            {
                case "adsdist":
                    List<AdChecking> banners = new List<AdChecking>();
                    List<AdChecking> interstitials = new List<AdChecking>();
                    List<AdChecking> videos = new List<AdChecking>();
                    var adShows = JsonConvert.DeserializeObject<AdChecking[]>(data);
                    // Entries are sorted by typeName; types other than Banner, Interstitial and
                    // Video are dropped.
                    for (var i = 0; i < adShows.Length; i++)
                    {
                        if (adShows[i].typeName == "Banner")
                        {
                            banners.Add(adShows[i]);
                        }
                        else if (adShows[i].typeName == "Interstitial")
                        {
                            interstitials.Add(adShows[i]);
                        }
                        else if (adShows[i].typeName == "Video")
                        {
                            videos.Add(adShows[i]);
                        }
                    }
                    Constants.AD_LISTS = new AdShowList(banners, interstitials, videos);
                    break;
                case "admed":
                    var medList = JsonConvert.DeserializeObject<List<Mediation>>(data);
                    if (OnAdMediationInfoReturned != null)
                    {
                        OnAdMediationInfoReturned(medList);
                    }
                    break;
                case "events":
                    var events = JsonConvert.DeserializeObject<GameEvent[]>(data);
                    // The event table is rebuilt from scratch on each call, and a few named events
                    // also set constants from their credit or description.
                    TicketEvent.Events = new Dictionary<string, long>();
                    for (var i = 0; i < events.Length; i++)
                    {
                        if (events[i].name == "AdVideoWatch-Daily-Display")
                        {
                            Constants.VIDEO_TO_WATCH = (int)events[i].credit;
                        }
                        if (events[i].name == "DeviceRefUsed")
                        {
                            Constants.IS_REF_DEVICE_USED = (events[i].description == "true") ? true : false;
                        }
                        if (events[i].name == "user_referral")
                        {
                            Constants.INVITE_TICKET_AMOUNT = (int)events[i].credit;
                        }
                        if (events[i].name == "user_bonus_sp26")
                        {
                            Constants.APP_BONUS_CREDIT = (int)events[i].credit;
                        }
                        // Dictionary.Add throws on a repeated or null name. The first entry is
                        // then kept, the error details are sent through SecondaryBackup, and the
                        // loop goes on.
                        try
                        {
                            TicketEvent.Events.Add(events[i].name, events[i].credit);
                        }
                        catch (Exception err)
                        {

                            var issue = "Version=3.2.3|Platform=" + Constants.OS + "|Error Message=" + err.Message + "|Stack Trace=" + err.StackTrace;
                            NetworkCommunication.Instance.SecondaryBackup(issue);
                        }
                    }
                    break;
                case "user":
                    try
                    {
                        // The section is a JSON array of three parts: user info, referral info and
                        // daily info. Any parse failure, including fewer than three parts, is
                        // caught and raises OnUserInfoFailed.
                        var userParts = JsonConvert.DeserializeObject<object[]>(data);
                        var userInfo = JsonConvert.DeserializeObject<UserInfo>(userParts[0].ToString());
                        var userRefInfo = JsonConvert.DeserializeObject<UserRefInfo>(userParts[1].ToString());
                        var userDailyInfo = JsonConvert.DeserializeObject<UserDailyInfo>(userParts[2].ToString());
                        var serverTimestamp = userInfo.lastUpdate;
                        // The server timestamp is saved, encrypted, before the shared data manager
                        // syncs. The sync may return a different UserInfo, and that one is passed
                        // to listeners.
                        PlayerPrefs.SetString("bt-lst", Encryption.Encrypt(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, serverTimestamp));
                        userInfo = PlatformSharedDataManager.Instance.SyncCurrentUserInfo(userInfo, userRefInfo, userDailyInfo);

                        if (OnUserInfoSucceed != null)
                        {
                            OnUserInfoSucceed(userInfo, userRefInfo, userDailyInfo);
                        }
                    }
                    catch (Exception err)
                    {
                        PlatformDebugConsole.Print("Error = " + err.Message + ", " + err.StackTrace);
                        if (OnUserInfoFailed != null)
                        {
                            OnUserInfoFailed();
                        }
                    }
                    break;
                case "countdown":
                    var countDownTimeData = JsonConvert.DeserializeObject<TimeToDraw[]>(data);
                    TimeToDraw countDownTime;
                    // An empty countdown array yields a placeholder built from empty strings and
                    // -1 values.
                    if (countDownTimeData.Length > 0)
                    {
                        countDownTime = countDownTimeData[0];
                    }
                    else
                    {
                        countDownTime = new TimeToDraw(string.Empty, string.Empty, -1, -1);
                    }

                    Constants.TIME_TO_DRAW = countDownTime;

                    // The scheduled draw is saved, encrypted, under "lsdd". When nothing is saved,
                    // the default is the encrypted empty string, so a missing key behaves like an
                    // empty date and the 1970 default stays.
                    var defaultString = Encryption.Encrypt(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, string.Empty);
                    var encryptedCountdown = PlayerPrefs.GetString("lsdd", defaultString);

                    var schedDateString = Encryption.Decrypt(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, encryptedCountdown);//the scheduled draw
                    var isSameDateTime = true;
                    Constants.SCHEDULED_DRAW_DATE = new DateTime(1970, 1, 1);
                    if (schedDateString != string.Empty)
                    {
                        var schedDate = Convert.ToDateTime(schedDateString);
                        Constants.SCHEDULED_DRAW_DATE = schedDate;//Saved date value in cache
                    }

                    // isSameDateTime becomes false only when the saved draw lies in the past by
                    // less than 900 seconds. A draw saved 600 seconds ago gives -600 and stops the
                    // overwrite below; one 1200 seconds ago, or any future date, keeps it true.
                    if ((Constants.SCHEDULED_DRAW_DATE - DateTime.UtcNow).TotalSeconds < 0)
                    {
                        if ((Constants.SCHEDULED_DRAW_DATE - DateTime.UtcNow).TotalSeconds > -900)
                        {
                            isSameDateTime = false;
                        }
                    }

                    if (Constants.TIME_TO_DRAW.timeLeftInSeconds > 0)
                    {
                        // With time left, the new draw is now plus the seconds left. Against a
                        // saved date, year, month and day are compared one by one, and the saved
                        // date wins only when the new draw is in no later year, no later month and
                        // an earlier day of the month. A new draw on day 5 against saved day 7 of
                        // the same month keeps the saved date; day 7 against day 5 uses the new
                        // one.
                        var draw = DateTime.UtcNow.AddSeconds(Constants.TIME_TO_DRAW.timeLeftInSeconds);
                        var ret = new DateTime();
                        if (schedDateString != string.Empty)
                        {
                            var schedDate = Convert.ToDateTime(schedDateString);//Saved date value in cache
                            if (draw.Year > schedDate.Year)
                            {
                                ret = draw;
                            }
                            else
                            {
                                if (draw.Month > schedDate.Month)
                                {
                                    ret = draw;
                                }
                                else
                                {
                                    if (draw.Day > schedDate.Day)
                                    {
                                        ret = draw;
                                    }
                                    else if (draw.Day == schedDate.Day)
                                    {
                                        ret = draw;
                                    }
                                    else
                                    {
                                        ret = schedDate;
                                    }
                                }
                            }
                        }
                        else
                        {
                            ret = draw;
                        }

                        // The chosen time is stored as text, encrypted, only when the saved draw
                        // was not within the last 900 seconds.
                        if (isSameDateTime)
                        {
                            var timeBeforeDraw = ret.ToString();

                            var encryptedTime = Encryption.Encrypt(Constants.ENCRYPT_FILENAME, Constants.ENCRYPT_FILEPASS, timeBeforeDraw);
                            PlayerPrefs.SetString("lsdd", encryptedTime);
                            Constants.SCHEDULED_DRAW_DATE = ret;
                        }
                    }
                    // A negative time to the announcement turns the announcement off. Otherwise it
                    // is on and the stored trigger key is deleted.
                    if (Constants.TIME_TO_DRAW.timeLeftInSecondsToAnnouncement < 0)
                    {
                        Constants.IS_ANNOUNCEMENT = false;
                    }
                    else
                    {
                        Constants.IS_ANNOUNCEMENT = true;
                        PlayerPrefs.DeleteKey("BigTimeAnnoucementTrigger");
                    }
                    if (OnCountDownSucceed != null)
                    {
                        OnCountDownSucceed();
                    }
                    break;
                case "summ":
                    SetBooster(false, data);
                    break;
                case "pot":
                    var pots = JsonConvert.DeserializeObject<PotData[]>(data);
                    AddPot(pots, false);
                    break;
                case "specialE":
                    var challengeEvents = JsonConvert.DeserializeObject<List<ChallengeDetails>>(data);
                    // Each name in the fixed challenge list ends up in the result. Names the
                    // server sent keep their data, and each one not sent is added as a new
                    // ChallengeDetails. Each server entry removes at most one matching name.
                    var total = challengeEvents.Count;
                    var challengeName = new List<string>(){"eid_1969-Challenge","CrazyCrane-Challenge","RalteVel-Challenge","GustyGrove-Challenge",
                    "PipeStripes-Challenge","ChronoCombine-Challenge","CreationStation-Challenge","GalacticGateways-Challenge","RoverRanger-Challenge",
                    "SimpleStrider-Challenge","DepthDodge-Challenge","OuterOrbit-Challenge","TerraRova-Challenge","ThrustVector-Challenge",
                    "TotalRecall-Challenge"};
                    for (int i = 0; i < total; i++)
                    {
                        for (int j = 0; j < challengeName.Count; j++)
                        {
                            if (challengeEvents[i].eventName == challengeName[j])
                            {
                                challengeName.RemoveAt(j);
                                break;
                            }
                        }
                    }
                    for (int i = 0; i < challengeName.Count; i++)
                    {
                        var aNewEvent = new ChallengeDetails();
                        aNewEvent.eventName = challengeName[i];
                        challengeEvents.Add(aNewEvent);
                    }

                    // On a single game platform, one more challenge name is added unless a server
                    // entry already has it. Only the first total entries, those from the server,
                    // are searched.
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                    {
                        var fakeNewEvent = new ChallengeDetails();
                        fakeNewEvent.eventName = "GameDaringDescent-Challenge";
                        for(int i = 0; i < total; i++)
                        {
                            if (challengeEvents[i].eventName == fakeNewEvent.eventName)
                            {
                                fakeNewEvent.eventName = string.Empty;
                                break;
                            }
                        }

                        if (fakeNewEvent.eventName != string.Empty && fakeNewEvent.eventName != null)
                        {
                            challengeEvents.Add(fakeNewEvent);
                        }
                    }

                    // Event names must be unique here, since Dictionary.Add throws on a repeat.
                    var challengeList = new Dictionary<string, int>();
                    for (int i = 0; i < challengeEvents.Count; i++)
                    {
                        challengeList.Add(challengeEvents[i].eventName, challengeEvents[i].times);
                    }

                    challengeEvents.Clear();
                    if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
                    {
                        PlatformPanelManager.Instance.SetChallenge(challengeList);
                    }
                    else
                    {
                        SceneManager.Instance.SetChallenge(challengeList);
                    }
                    
                    challengeList.Clear();
                    
                    break;
                case "charities":
                    // Only a two-part array, status then items, is applied. Any other shape leaves
                    // the charity data as it was, and OnCharityDone is raised either way.
                    var charityParts = JsonConvert.DeserializeObject<object[]>(data);

                    if (charityParts.Length == 2)
                    {
                        Constants.CHARITY_STATUS = JsonConvert.DeserializeObject<CharityStatus>(charityParts[0].ToString());
                        var charityItems = JsonConvert.DeserializeObject<CharityInfoData[]>(charityParts[1].ToString());

                        // The list is capped at MAX_CHARITY: 7 items with a cap of 5 keeps the
                        // first 5, and 3 items keeps 3. MAX_CHARITY_TICKETS becomes the sum of
                        // currentCredit over the kept items.
                        var count = charityItems.Length;

                        if (charityItems.Length < Constants.MAX_CHARITY)
                        {
                            count = charityItems.Length;
                        }
                        else if (charityItems.Length > Constants.MAX_CHARITY)
                        {
                            count = Constants.MAX_CHARITY;
                        }

                        var items = new List<CharityInfoData>();
                        Constants.MAX_CHARITY_TICKETS = 0;
                        for (int i = 0; i < count; i++)
                        {
                            items.Add(charityItems[i]);
                            Constants.MAX_CHARITY_TICKETS += charityItems[i].currentCredit;
                        }

                        Constants.CHARITY_DATA = items.ToArray();
                        items.Clear();
                    }
                    if (OnCharityDone != null)
                    {
                        OnCharityDone();
                    }
                    break;
            }
        }

        /// <summary>
        /// An empty response, as after a failed call, restores the saved score factor. Otherwise
        /// the JSON is read as a generic object, turned back into text and parsed as ProductInfo.
        /// Its fields then go to the score, time-check and two ad managers.
        /// </summary>
        void SetProductInformation(string data)
        {
            if (string.IsNullOrEmpty(data) == true)
            {
                ScoreManager.Instance.ScoreEventFactor = ScoreManager.Instance.GetSavedDBScoreEventFactor();
                return;
            }

            PlatformDebugConsole.Print("**** SetProductInformation = " + data);
            var productObject = JsonConvert.DeserializeObject<object>(data);
            var productInfo = JsonConvert.DeserializeObject<ProductInfo>(productObject.ToString());

            ScoreManager.Instance.SetScoreEventFactorFromDB(productInfo.scoreEventFactor);
            CheatCatchManager.Instance.SetLastKnownDBTime(productInfo.time);
            TalnetroAdsManager.Instance.SetAdListData(productInfo.talnetroAdIdData);
            TalnetroFreeStuffManager.Instance.SetAdListData(productInfo.talnetroAdFreeStuff);
        }

        /// <summary>
        /// Builds the active booster. With isActivate it parses an activation response, sets expiry
        /// to now plus its expiry seconds, truncates the times value to an int influence and clears
        /// the offline key. Otherwise the server summary is used only when no offline type is
        /// stored; when one is stored, the offline cache's booster wins. The result goes to
        /// BoosterManager and the booster-only cache, and the key is rewritten or removed.
        /// </summary>
        void SetBooster(bool isActivate, string data)
        {
            var booster = new Booster();
            if (isActivate == true)
            {
                var result = JsonConvert.DeserializeObject<SimpleActBooster>(data);

                booster.Active = true;
                booster.Type = Booster.GetTypeFromString(result.boosterName);
                booster.AcceptedTime = DateTime.UtcNow;

                // An expiry of 3600 makes the booster expire one hour after this moment.
                booster.ExpirationTime = DateTime.UtcNow.AddSeconds(result.expiry);
                booster.Influence = (int)result.times;
                PlayerPrefs.DeleteKey("BigTimeOfflineBoosterCache");
            }
            else
            {
                var boosterOffline = (BoosterType)PlayerPrefs.GetInt("BigTimeOfflineBoosterCache", (int)BoosterType.NONE);
                if (boosterOffline == BoosterType.NONE)
                {
                    var result = JsonConvert.DeserializeObject<SimpleBooster>(data);
                    booster.Active = true;
                    booster.Type = Booster.GetTypeFromString(result.name);
                    booster.ExpirationTime = DateTime.UtcNow.AddSeconds(result.expiry);
                    booster.AcceptedTime = DateTime.UtcNow;

                    booster.Influence = (int)result.times;
                }
                else
                {
                    booster = OfflineCache.Instance.Data.ActiveBooster;
                }
            }
            BoosterManager.Instance.ActiveBooster = booster;

            // The key is rewritten whenever a booster is set, so after a summary call it holds
            // that booster's type, and later summaries take the offline cached booster.
            if (BoosterManager.Instance.ActiveBooster != null)
            {
                PlayerPrefs.SetInt("BigTimeOfflineBoosterCache", (int)BoosterManager.Instance.ActiveBooster.Type);
                OfflineCache.Instance.SaveBoosterOnly("bigtime-offline");
            }
            else
            {
                PlayerPrefs.DeleteKey("BigTimeOfflineBoosterCache");
                OfflineCache.Instance.SaveBoosterOnly("bigtime-offline");
            }
        }

        /// <summary>
        /// Converts server pot data into Pots. Each targetDraw must match "yyyy-MM-dd HH:mm:ss.f"
        /// with one fractional digit, and the start time is that end time minus the cycle in days,
        /// so a 7-day cycle starts a week before the draw. One bad date drops the whole list, keeps
        /// the previous pots and skips the follow-up requests. An empty array changes no pots, yet
        /// draws are still allowed and pots marked loaded.
        /// </summary>
        void AddPot(PotData[] potData, bool callCountdown = false)
        {
            if (potData.Length != 0)
            {
                var pots = new List<Pot>();
                bool isWrongFormat = false;
                for (int i = 0; i < potData.Length; i++)
                {
                    var item = new Pot();
                    item.Type = potData[i].type;
                    item.PotId = potData[i].name;
                    item.StartSize = potData[i].potMaxAmount;
                    item.EndSize = potData[i].potMaxAmount;
                    if (DateTime.TryParseExact(potData[i].targetDraw, "yyyy-MM-dd HH:mm:ss.f", CultureInfo.InvariantCulture, DateTimeStyles.None, out item.EndTime))
                    {
                        item.StartTime = item.EndTime.AddDays(-potData[i].nextDrawCyclePerDays);
                        pots.Add(item);
                    }
                    else
                    {
                        isWrongFormat = true;
                        break;
                    }
                }

                if (!isWrongFormat)
                {
                    Pots.Instance.AllPots = pots.ToArray();
                    pots.Clear();
                    // Accepted pots trigger an average ticket request, plus a countdown request
                    // when callCountdown is true, which only the active-pot path passes.
                    GetAverageTicketAmt();
                    if (callCountdown == true)
                    {
                        GetCurrentCountDown();
                    }
                }
            }

            Pots.Instance.AllowDraws = true;
            Constants.IS_POT_LOADED = true;
        }

        /// <summary>
        /// Builds a booster locally from Booster's offline expiry and influence for the type, and
        /// saves only the booster part of the offline cache.
        /// </summary>
        void GetBoosterOffline(BoosterType type)
        {
            var booster = new Booster();
            booster.Active = true;
            booster.Type = type;
            booster.ExpirationTime = DateTime.UtcNow.AddSeconds(Booster.GetExpirationOffline(type));
            booster.AcceptedTime = DateTime.UtcNow;
            booster.Influence = Booster.GetInfluenceOffline(type);
            BoosterManager.Instance.ActiveBooster = booster;
            OfflineCache.Instance.SaveBoosterOnly("bigtime-offline");
        }

        /// <summary>
        /// These routing helpers open the target panel directly when already in the MAIN scene, or
        /// switch to MAIN with that panel; SINGLE_GAME_PLATFORM only picks which scene manager is
        /// asked.
        /// </summary>
        void ReturnToEmail()
        {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(PANEL.LOGIN_EMAIL);
                }
                else
                {
                    PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.LOGIN_EMAIL);
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(PANEL.LOGIN_EMAIL);
                }
                else
                {
                    SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.LOGIN_EMAIL);
                }
            }
        }

        void ReturnToLoginChoice()
        {
            PlatformDebugConsole.Print("ReturnToLoginChoice");
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(PANEL.LOGIN_CHOICE);
                }
                else
                {
                    PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.LOGIN_CHOICE);
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(PANEL.LOGIN_CHOICE);
                }
                else
                {
                    SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.LOGIN_CHOICE);
                }
            }
        }

        void ReturnToRegisterChoice()
        {
            if (ExclusiveConstants.SINGLE_GAME_PLATFORM == true)
            {
                if (PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(PANEL.REGISTER_CHOICE);
                }
                else
                {
                    PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.REGISTER_CHOICE);
                }
            }
            else
            {
                if (SceneManager.Instance.currentScene == SCENE.MAIN)
                {
                    PanelManager.Instance.OpenPanel(PANEL.REGISTER_CHOICE);
                }
                else
                {
                    SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.REGISTER_CHOICE);
                }
            }
        }

        void SetCreditsBasedOnAddCreditData(string data)
        {
            if (string.IsNullOrEmpty(data) == true)
            {
                return;
            }
        }
    }
}
