/*
 * Base and concrete requests that post a form to a URL, wait for the reply frame by frame, and
 * route the outcome to subclass handlers and to the OnCallSucceed and OnCallFailed callbacks. The
 * constructor adds the shared fields. Start then lets the subclass add its own through Initialize
 * and freezes the headers and body, and WaitForRequest sends them and polls until the request is
 * done, fails or times out. A reply is split into an HTTP status and a JSON array holding a code,
 * a payload and a timestamp. SetData and CheckFailed412 use these to choose among success, session
 * expiry, Facebook token expiry, a backup report or a retry, and RetryCall counts attempts against
 * MAX_RETRY before falling back to ResponseStatusNoInternet, which subclasses can override.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using TALNETRO;

namespace LanlaTix
{
    public abstract class NetworkRequest
    {
        /// <summary>
        /// Seconds allowed while the game-over panel is showing; leaderboard score uploads get
        /// TIMEOUT_LEADER instead, and every other panel gets TIMEOUT.
        /// </summary>
        const float TIMEOUT_GAMEOVER  = 3f;
        const float TIMEOUT_LEADER  = 5f;
        const float TIMEOUT           = 10f;
        /// <summary>
        /// Compared in RetryCall after the count is incremented; at 0 the first retry already
        /// reaches the limit, so no second attempt is scheduled.
        /// </summary>
        const int MAX_RETRY           = 0;

        /// <summary>
        /// Live request; StopRequest disposes it and sets it to null.
        /// </summary>
        protected WWW _www;
        protected WWWForm _form;

        protected REST _restType;
        protected string _url;
        protected Dictionary<string, string> _headers;
        protected byte[] _rawData;
        /// <summary>
        /// _statusCode is the HTTP status from the reply's STATUS header; _responseCode is the code
        /// inside the JSON body and stays -1 when the body has none.
        /// </summary>
        protected int _statusCode;
        protected int _responseCode;
        protected string _responseData;
        protected long _timeStamp;

        /// <summary>
        /// Readable log of every field added, as key:value| pairs with appToken masked; Start
        /// appends F, and issueReport and WaitForRequest read it.
        /// </summary>
        protected string _params = "";
        public Action<REST, string> OnCallSucceed;
        public Action<REST, bool> OnCallFailed;
        int _retryCount;
        bool _isNeedToken;
        /// <summary>
        /// Set by AddField when any value is null or empty and not cleared afterwards;
        /// CheckNullAndEmpty reports it.
        /// </summary>
        protected bool _isNull;

        

        /// <summary>
        /// Subclasses add their own fields here; called once per Start, before the form body is
        /// read.
        /// </summary>
        abstract protected void Initialize();
        /// <summary>
        /// Handlers chosen by SetData: a 200 with a non-negative body code, unrecognised 412 codes,
        /// and other statuses on a BACKUP request.
        /// </summary>
        abstract protected void ResponseStatus200();
        abstract protected void ResponseStatus412();
        abstract protected void ResponseStatusFailed();





        /// <summary>
        /// Default only; WaitForRequest overwrites it before each send.
        /// </summary>
        float _timeout = 2.5f;

        public string issueReport
        {
            get
            {
                // Pipe-separated diagnostic line passed to SecondaryBackup: URL, device IP, app
                // version, both codes, OS and the logged params, which already mask appToken.
                string issueString = _url + 
                        "|IPAddress=" +
                        Network.player.ipAddress +
                        "|version=" +
                        "3.2.3" + 
                        "|statusCode=" +
                        _statusCode +
                        "|responseCode=" +
                        _responseCode +
                        "|platform=" +
                        Constants.OS + 
                        "|" +
                        _params;

                return issueString;
            }
        }

        public NetworkRequest(REST restType, string url, bool needToken)
        {
            _isNull = false;
            _retryCount = 0;
            _restType = restType;
            _url = url;
            _form = new WWWForm();
            _params = "";
            _isNeedToken = needToken;

            // App credentials go in only when the request needs a token and both are present, so a
            // missing credential does not set _isNull here; CheckNullAndEmpty checks that case
            // separately.
            if (_isNeedToken && !string.IsNullOrEmpty(NetworkID.AppID) && !string.IsNullOrEmpty(NetworkID.AppToken) )
            {
                AddField("appId", NetworkID.AppID);
                AddField("appToken", NetworkID.AppToken);
            }

            // Every request carries fullversion, whatever the subclass adds.
            AddField("fullversion", "3.2.3");
        }

        protected void AddField(string key, string value)
        {
            // A null or empty value still goes into the form but marks the request.
            if (value == string.Empty || value == null)
            {
                _isNull = true;
            }

            _form.AddField(key, value);
            // For example, AddField("cv", "0") appends cv:0| to the log string.
            _params = _params + key + ":" + (key == "appToken" ? "***" : value) + "|";
        }

        /// <summary>
        /// Must run before WaitForRequest, which sends _headers and _rawData; fields added after
        /// this point are not in the body.
        /// </summary>
        public void Start()
        {
            _retryCount = 0;


            Initialize();

            PlatformDebugConsole.Print("URL = " + _url);
            PlatformDebugConsole.Print("PARAMS = " + _params);

            // The marker is appended after printing, so the debug log shows the list without it
            // while issueReport carries it.
            _params = _params + "F";

            _headers = _form.headers;
            _headers.Add("User-Agent", "Mobile Talnetro-App " + Constants.OS);



            _rawData = _form.data;


        }

        /// <summary>
        /// Returns true when any added field was null or empty, or when the request needs a token
        /// and the stored app ID or app token is empty.
        /// </summary>
        public bool CheckNullAndEmpty()
        {

            if (_isNull == true)
            {
                return true;
            }

            if (_isNeedToken)
            {
                if (string.IsNullOrEmpty(NetworkID.AppID) || string.IsNullOrEmpty(NetworkID.AppToken))
                {
                    return true;
                }
            }

            return false;
        }

        public IEnumerator WaitForRequest()
        {
            float time = 0;

            // The timeout depends on the panel at send time: on the game-over panel it is 5 s for
            // the two leaderboard score types and 3 s for anything else; on any other panel it is
            // 10 s.
            if (PanelManager.Instance.type == PANEL.GAMEOVER)
            {
                if( _restType == REST.ADD_USER_SCORE_LB || _restType == REST.ADD_USER_SCORE_PA_LB){
                    _timeout = TIMEOUT_LEADER;
                }else{
                    _timeout = TIMEOUT_GAMEOVER;
                }
                
            }else{
                _timeout = TIMEOUT;
            }

            PlatformDebugConsole.Print("_params = " + _params, true);
            PlatformDebugConsole.Print("_url = " + _url, true);
            PlatformDebugConsole.Print("_headers = " + _headers, true);

            // A parameter log of just F, or one containing the text null, triggers analytics
            // reports of where NetworkID credentials were last blanked.
            if(    _params == "F" ||
                   _params.Contains("null") 
            )
            {
                NetworkID.RecordAnyIncorrectEmptyKey();
            }

            using (_www = new WWW(_url, _rawData, _headers))
            {
                if (PanelManager.Instance.type == PANEL.GAMEOVER && time >= _timeout && !_www.isDone)
                {
                    Handheld.StopActivityIndicator();
                    Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
                    Handheld.StartActivityIndicator();
                }

                // Polls once per frame, adding each frame's deltaTime, until the request finishes,
                // reports an error or the total reaches _timeout; at 60 fps a 3 s limit is about
                // 180 frames.
                while (_www != null && !_www.isDone && string.IsNullOrEmpty(_www.error) && time < _timeout)
                {
                    time += Time.deltaTime;
                    yield return new WaitForEndOfFrame();                   
                }

                Handheld.StopActivityIndicator();

                if (!string.IsNullOrEmpty(_www.error))
                {
                    PlatformDebugConsole.Print("_www.error = " + _www.error);
                }
                
                // On a timeout or transport error, the countdown request reports OnCallFailed with
                // true and stops, while every other type goes through RetryCall.
                if ((time >= _timeout && !_www.isDone) || !string.IsNullOrEmpty(_www.error))
                {
                    if (_restType == REST.GET_CURRENT_COUNTDOWN)
                    {
                        if (OnCallFailed != null)
                        {
                            OnCallFailed(_restType, true);
                        }
                        StopRequest();
                    }
                    else
                    { 
                          //   Might happen from no internet or bad internet where we don't get a response back
                          //   and get caught in a In this situation, retry
                          //   
                         
                        RetryCall();
                    }
                }
                else
                {
                    // Reached only once the request is done without an error.
                    yield return _www;

                    /*
                     IPv4/6 issue  (Usually comes from quick changes in IP like when moving from 4G to WIFI)
                     */
                    if (!string.IsNullOrEmpty(_www.error))
                    {
                        // An error with no response headers means nothing came back, so the call
                        // is retried; with headers present, the status line is still parsed.
                        if(_www.responseHeaders.Count == 0)
                        {
                            RetryCall();
                        }else
                        {
                            SetData(_www.text, _www.responseHeaders["STATUS"]);
                        }

                    }else
                    {
                        SetData(_www.text, _www.responseHeaders["STATUS"]);
                    }
                }
            }
        }

        private void SetData(string responseRaw, string statusValue)
        {
            // The STATUS header is a status line such as HTTP/1.1 200 OK; splitting on spaces puts
            // the numeric code at index 1, here 200.
            string[] statusValues = statusValue.Split(' ');

            SetData(responseRaw, int.Parse(statusValues[1]));
        }
    
        private void SetData(string responseRaw, int statusCode)
        {
            _statusCode = statusCode;

            // These defaults survive an empty or non-JSON body: code -1, timestamp -1 and an empty
            // payload.
            _responseCode = -1;
            _timeStamp = -1;
            _responseData = string.Empty;

            if (responseRaw != null && responseRaw != "")
            { 
                object[] json;
                try
                {
                    // The body is expected to be a JSON array; for [{"code":0},"x",12345] this
                    // yields code 0, payload x and timestamp 12345.
                    json = Newtonsoft.Json.JsonConvert.DeserializeObject<object[]>(responseRaw);
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    PlatformDebugConsole.Print("responseRaw is not JSON");
                    json = new object[0];
                }


                if (json.Length > 0) {
                    // The first element's text is deserialized again as a CodeSection to read its
                    // code field.
                    _responseCode = Newtonsoft.Json.JsonConvert.DeserializeObject<CodeSection>(json[0].ToString()).code;
                }

                if (json.Length > 1) {
                    _responseData = json[1].ToString();
                }

                if (json.Length > 2) {
                    // The timestamp comes from the last element, so it is only taken when a third
                    // element exists.
                    _timeStamp = long.Parse(json[json.Length - 1].ToString());
                }
                    
            }

            // The request is released before any handler runs, so handlers that call RetryCall or
            // open popups start with no live request.
            StopRequest();


            PlatformDebugConsole.Print("_statusCode = " + _statusCode);
            PlatformDebugConsole.Print("_responseCode = " + _responseCode);


            switch (_statusCode)
            {
                case 200:   //      Coming back from the server
                    {       
                        // A 200 with a negative body code is treated as a 412 with the absolute
                        // value; for example -10 becomes 10 and expires the session, and the -1
                        // default from an empty body becomes 1 and reaches ResponseStatus412.
                        if(_responseCode < 0)
                        {
                            _responseCode = Mathf.Abs(_responseCode);

                            CheckFailed412(_responseCode);
                        }else
                        {
                            ResponseStatus200();
                        }
                    }
                    break;   
                case 401:   //      Happens at Facebook time out
                    ResponseStatus401();
                    break;
                case 412:   //      Server: Precondition Failed 
                    CheckFailed412(_responseCode);
                    break;

                default:

                    // Any other status is reported through SecondaryBackup unless this request is
                    // itself the backup, which ends in ResponseStatusFailed instead and so is not
                    // reported again.
                    if(_restType != REST.BACKUP)
                    {
                        NetworkCommunication.Instance.SecondaryBackup(issueReport);
                    }else
                    {
                        ResponseStatusFailed();
                    }
                    break;
            }

        }

        private void CheckFailed412(int responseCode)
        {
            // Body codes 10, 11, 20, 30, 40 and 50 all expire the session, 12 takes the backup
            // path like an unknown HTTP status, and anything else goes to the subclass's
            // ResponseStatus412.
            switch (responseCode)
            {                
                case 10:
                    SessionExpiration();
                    break;
                case 11:
                    SessionExpiration();
                    break;
                case 12:
                    if(_restType != REST.BACKUP)
                    {
                        NetworkCommunication.Instance.SecondaryBackup(issueReport);
                    }else
                    {
                        ResponseStatusFailed();
                    }
                    break;
                case 20:
                    SessionExpiration();
                    break;
                case 30:
                    SessionExpiration();
                    break;
                case 40:
                    SessionExpiration();
                    break;
                case 50:
                    SessionExpiration();
                    break;

                default:
                    ResponseStatus412();
                    break;
            }
        }

        /// <summary>
        /// Base fallback when retries run out: a NO_INTERNET popup whose callback reports
        /// OnCallFailed with true; the subclasses here override it to report false without a popup.
        /// </summary>
        protected virtual void ResponseStatusNoInternet()
        {
            // Shows NO_INTERNET to show we're offline
            ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET,
                              Constants.GetSpecialInfo("no_internet"), null, null,
                              (string type) => 
                {                
                    if (OnCallFailed != null)
                    {
                        OnCallFailed(_restType, true);
                    }
                });
        }

        protected virtual void ResponseStatus401()
        {
            FacebookManager.Instance.FBTokenExpiration(false);
        }

        void SessionExpiration()
        {
            // The shared isSessionExpired flag lets only the first expiring response act; while it
            // is set, later calls do nothing.
            if (NetworkCommunication.Instance.isSessionExpired == false)
            {
                NetworkCommunication.Instance.isSessionExpired = true;

                // SINGLE_GAME_PLATFORM selects which scene manager tracks the current scene; this
                // branch handles every scene except MAIN.
                if (
                    (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene != SCENE.MAIN) ||
                    (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene != SCENE.MAIN)
                )
                {
                    if(PanelManager.Instance.lastPanel != null)
                    {
                        // If the user was last on a login or register panel, data is reset and
                        // reconnection starts without the session-expired popup.
                        if(    PanelManager.Instance.lastPanel.type == PANEL.LOGIN_CHOICE ||
                               PanelManager.Instance.lastPanel.type == PANEL.LOGIN_EMAIL ||
                               PanelManager.Instance.lastPanel.type == PANEL.REGISTER_EMAIL)
                        {
                            NetworkCommunication.Instance.ResetAllData(true);
                            NetworkCommunication.Instance.ReConnectionCallback(true);
                            return;
                        }
                    }

                    ForegroundManager.Instance.HideLoader();
         

                    // After the popup closes, data is reset and LOGIN_CHOICE opens, switching to
                    // MAIN first when needed because that panel is opened from the main scene.
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.SESSION_EXPIRED,
                               Constants.GetSpecialInfo("session_expired"),
                               null, null,
                               (string data) => {
                                   

                                   NetworkCommunication.Instance.ResetAllData(true);

                                   // have to switch scene to main before loginChoice can popup
                                   if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN) ||
                                   (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN) )
                                   {
                                       PanelManager.Instance.OpenPanel(PANEL.LOGIN_CHOICE);
                                   }
                                   else
                                   {
                                       if(ExclusiveConstants.SINGLE_GAME_PLATFORM)
                                       {
                                            PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.LOGIN_CHOICE);
                                       }else
                                       {
                                            SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.LOGIN_CHOICE);
                                       }
                                   }
                               });
                }
                else
                {
                    // When already on MAIN, the whole state is torn down and restarted.
                    NetworkCommunication.Instance.DestroyAllObjectsAndReStart(true);
                }
            }
        }

        /// <summary>
        /// Concatenates fixed text around the device's unique identifier, hashes it with MD5 and
        /// returns the 16 bytes as 32 lowercase hex characters, two per byte via x2.
        /// </summary>
        protected string GetSecret()
        {          
            using MD5 md5Hasher = MD5.Create();

            //Concatenate it into one string
            string str = "SECRET_KEY_PART_1_PLACEHOLDER"
                + NetworkCommunication.Instance.GetUniqueIdentifier()
                + "SECRET_KEY_PART_2_PLACEHOLDER";

            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(str));

            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        protected void LoginEmailFailed()
        {
            // Have to first delete keys on the device        
            NetworkID.DeleteID("SelleLinUserID");
            // Deleting the access token through DeleteID also records this caller chain in
            // NetworkID as a blanked key.
            NetworkID.DeleteID("SelleLinUserAccessToken");

            // Body code 1 shows the invalid-email message, 6 the email-already-used-by-Facebook
            // dialog, and 2 or any other code the generic failure; each popup's callback reports
            // OnCallFailed with false.
            switch (_responseCode)
            {
                case 1:
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_invalid"),
                                                                null, null,
                                                                (string data) => {
                                        if (OnCallFailed != null)
                                        {
                                            OnCallFailed(_restType, false);
                                        }
                                    });
                    break;
                case 2:
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_failed"),
                                                                null, null,
                                                                (string data) => {
                                        if (OnCallFailed != null)
                                        {
                                            OnCallFailed(_restType, false);
                                        }
                                    });
                    break;
                case 6:
                    ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_email_used_by_facebook"),
                                                               null, null,
                                                               (string data) => {
                                        if (OnCallFailed != null)
                                        {
                                            OnCallFailed(_restType, false);
                                        }
                                    });
                    break;
                default:
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_failed"),
                                                                null, null,
                                                                (string data) => {
                                        if (OnCallFailed != null)
                                        {
                                            OnCallFailed(_restType, false);
                                        }
                                    });
                    break;
            }
        }

        protected void StopRequest()
        {
            TimeManager.Instance.StopTimer(WaitForRequest());


            if (_www != null)
            {                
                // If the request is still in flight, the activity indicator is shown while it is
                // disposed; _www is then null, so later checks see no request.
                bool notDone = _www.isDone == false;

                if(notDone)
                {
                    //Starting indicator                
                    Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
                    Handheld.StartActivityIndicator();
                }

                _www.Dispose();
                _www = null;

                if(notDone)
                {             
                    Handheld.StopActivityIndicator();
                }
            }
        }

        protected void RetryCall()          //  On WWW time out, repeatedly call back this REST method
        {
            StopRequest();


            _retryCount++;

            TimeManager.Instance.StopTimer(WaitForRequest());

            // With MAX_RETRY at 0, _retryCount is at least 1 here, so this branch always runs and
            // ResponseStatusNoInternet decides the outcome.
            if (_retryCount >= MAX_RETRY)            //  At default, there's no retry only once
            {
                ResponseStatusNoInternet();
            }
            else
            {
                TimeManager.Instance.AddTimer(WaitForRequest());
            }
        }

    }   //  class NetworkRequest

    /// <summary>
    /// Fetches ad data by sending the current ad ID list; an empty list marks the request through
    /// AddField.
    /// </summary>
    public class GetTalnetroAds : NetworkRequest
    {
        public GetTalnetroAds(REST restType, string url, bool needToken = true)
            : base (restType, url, needToken){ }

        protected override void Initialize()
        {
            AddField("talnetroAdIds", TalnetroAdsManager.Instance.GetAdIdsStringList());
        }

        protected override void ResponseStatus200()
        {
            // Body code 0 hands the payload to OnCallSucceed; any other non-negative code reports
            // OnCallFailed with false.
            if (_responseCode == 0)
            {
                if(OnCallSucceed != null)
                {
                    OnCallSucceed(_restType, _responseData);
                }
            }
            else if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }

        /// <summary>
        /// A 412 or a backup failure retries, which with no retries left ends in this class's
        /// ResponseStatusNoInternet and OnCallFailed with false.
        /// </summary>
        protected override void ResponseStatus412()
        {
            RetryCall();
        }

        

        protected override void ResponseStatusFailed()
        {
            RetryCall();
        }

        protected override void ResponseStatusNoInternet()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }
        
    }//  class GetTalnetroAds

    /// <summary>
    /// Reports that an asset bundle has loaded; it adds no fields beyond the base ones.
    /// </summary>
    public class AssetBundleLoaded : NetworkRequest
    {
        public AssetBundleLoaded(REST restType, string url, bool needToken = true)
            : base (restType, url, needToken)
        {

        }

        protected override void Initialize()
        {

        }

        protected override void ResponseStatus200()
        {
            if(_responseCode == 0)
            {
                // Body code 0 stores BigTimeBundleLoaded as 1 in PlayerPrefs before notifying
                // OnCallSucceed; other codes retry.
                PlayerPrefs.SetInt("BigTimeBundleLoaded", 1);
            
                if(OnCallSucceed != null)
                {
                    OnCallSucceed(_restType, _responseData);
                }
                
            }else
            {
                RetryCall();
            }
        }

        protected override void ResponseStatus412()
        {
            RetryCall();
        }

        protected override void ResponseStatusFailed()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }

        protected override void ResponseStatusNoInternet()
        {
            if (OnCallFailed != null)
            {
                OnCallFailed(_restType, false);
            }
        }
    }//  class AssetBundleLoaded

    /// <summary>
    /// Requests asset bundle data for this platform, sending cv 0 and Constants.PLATFORM.
    /// </summary>
    public class GetAssetBundle : NetworkRequest
    {
        public GetAssetBundle(REST restType, string url, bool needToken = true)
            : base (restType, url, needToken){ }

        protected override void Initialize()
        {
            AddField("cv", "0");
            AddField("platform", Constants.PLATFORM);
        }

        protected override void ResponseStatus200()
        {
            if(_responseCode == 0)
            {
                if(OnCallSucceed != null)
                {
                    OnCallSucceed(_restType, _responseData);
                }
            }else if(_responseCode == 1)
            {
                // Code 1 offers an optional update: one popup callback carries on with
                // OnCallSucceed and the payload, and the other resets data and opens the store
                // page.
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.VERSION_AVAILABLE,
                                                            Constants.GetSpecialInfo("version_available"),
                                                            null, null,
                                                            (string data) => {
                                                                if (OnCallSucceed != null)
                                                                {
                                                                    OnCallSucceed(_restType, _responseData);
                                                                }
                                                            },
                                                            (string data) => {
                                                                NetworkCommunication.Instance.ResetAllData(true);

                                                                OpenAppStore.Open("APP_STORE_ID_PLACEHOLDER", "com.example.game");
                                                            });
            }else{
                RetryCall();
            }
        }

        protected override void ResponseStatus412()
        {
            // Code 2, reached from a 412 or from a 200 carrying -2, is a required update: the only
            // callback resets data and opens the store, and no success callback fires.
            if(_responseCode == 2)
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.VERSION_NEED,
                                                            Constants.GetSpecialInfo("version_need"), 
                                                            null, null, 
                                                            (string data) => {
                                NetworkCommunication.Instance.ResetAllData(true);

                                OpenAppStore.Open("APP_STORE_ID_PLACEHOLDER", "com.example.game");
                            });
            }else{
                RetryCall();
            }
        }

        protected override void ResponseStatusFailed()
        {
            RetryCall();
        }

        protected override void ResponseStatusNoInternet()
        {
                if (OnCallFailed != null)
                {
                    OnCallFailed(_restType, false);
                }
        }

    } //  class GetAssetBundle : NetworkRequest
}
