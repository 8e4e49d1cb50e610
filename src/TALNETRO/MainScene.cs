/*
 * Drives the main, non-game scene. On start it either jumps to game selection, opens a requested
 * panel, or logs the stored user in. When NetworkCommunication reports that login finished, it
 * routes to the agreement panel or sends queued score data and opens the tutorial or game
 * selection. Handlers for connection changes, login completion and credit submission are
 * subscribed in OnEnable and removed in OnDisable. Update plays touch effects outside the game
 * scene and asks once for push notification permission when no overlay is visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class MainScene : Scene
    {
        /// <summary>
        /// Becomes true once the permission popup reports it was shown, or when no permission is
        /// needed; until then Update tries again every frame.
        /// </summary>
        bool _notificationPermissionAsked;
		
		// ---------------------------
		//		EVENT CALLBACKS
		// ---------------------------

		protected override void CheckConnection (bool isConnect, REST rest)
		{
			// While a panel is open it only receives the connection flag; the offline popup is
			// shown only when no panel is open, and regaining the connection with no panel does
			// nothing here.
			if (PanelManager.Instance.type != PANEL.NONE) {
				PanelManager.Instance.currentPanel.isConnect = isConnect;
				return;
			}

			// 현재 인터넷 연결 여부가 false라면.
			if (!isConnect)
            {
				ForegroundManager.Instance.HideLoader ();
                // 인터넷 연결이 되지 않았다고 알림 팝업 표시하기
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"),null,null,delegate(string type) {

					// When the popup callback runs, the user is logged out to the last panel, or,
					// with no last panel, to the screen that matches the login type: email login,
					// email registration, or the login choice.
					if (PanelManager.Instance.lastPanel == null)
					{

						if (LoginManager.Instance.loginType == LOGIN_TYPE.EMAIL)
						{

							NetworkCommunication.Instance.ForceLogout(PANEL.LOGIN_EMAIL);

						} else if (LoginManager.Instance.loginType == LOGIN_TYPE.REGISTER_EMAIL) {

							NetworkCommunication.Instance.ForceLogout(PANEL.REGISTER_EMAIL);

						} else                         {
							
							NetworkCommunication.Instance.ForceLogout(PANEL.LOGIN_CHOICE);
						}

					} else {

						// restart connection
						NetworkCommunication.Instance.ForceLogout(PanelManager.Instance.lastPanel.type);

					}
				});
			}
		}

		protected override void OnLoginGameFinished ()
		{
			// Guest users skip the terms agreement; other users must have agreed, either stored in
			// PlayerPrefs or within the current LoginManager session, before queued data is sent
			// and the tutorial or game selection opens.
			if (LoginManager.Instance.loginType == LOGIN_TYPE.GUEST || 
                PlayerPrefs.GetInt("BigTimeGuestUser") == 1){
                
                SendCacheData();
				CheckFirstTimeTutorial();

            } else if ( PlayerPrefs.GetInt("BigTimePlayerHasAgreedToTerms", 0) == 1 || LoginManager.Instance.AgreementComplete )
			{
                SendCacheData();
				CheckFirstTimeTutorial();

			} else {

                // Without agreement the agreement panel opens and the loader is hidden directly.
                PanelManager.Instance.OpenPanel(PANEL.AGREEMENT);

                ForegroundManager.Instance.HideLoader();
            }

			// Tracking and user start run after all three branches, including the agreement case.
			SoomlaManager.Instance.StartTracking ();

			FabricManager.Instance.StartUser ();
		}

        /// <summary>
        /// isSendingData is only logged; on a first play the user start request is sent once,
        /// guarded by IS_SEND_CACHE_DATA, with the loader shown.
        /// </summary>
        void HandleOnAddCreditDone (bool isSendingData)
        {
			Debug.Log ("HandleOnAddCreditDone = " + isSendingData);
			if (Constants.IS_FIRST_PLAY  && !Constants.IS_SEND_CACHE_DATA) {

				Constants.IS_SEND_CACHE_DATA = true;

				ForegroundManager.Instance.ShowLoader ();
				NetworkCommunication.Instance.GetUserStart ();

			}
        }

        // ---------------------------
        //			BEHAVIOURS
        // ---------------------------

		void OnEnable ()
		{
			NetworkCommunication.OnConnection += CheckConnection;
			NetworkCommunication.OnLoginGameFinished += OnLoginGameFinished;

            ScoreManager.OnAddCreditDone += HandleOnAddCreditDone;
		}

		void OnDisable ()
		{
			NetworkCommunication.OnConnection -= CheckConnection; 
			NetworkCommunication.OnLoginGameFinished -= OnLoginGameFinished;

            ScoreManager.OnAddCreditDone -= HandleOnAddCreditDone;
		}

        // ---------------------------
        //			START
        // ---------------------------

		void Start () 
		{
			//check single game platform
			if (MiniGameProperties.Instance.HidePlatformVisually ()) {
				// When the platform is hidden visually, game selection opens and no login is
				// attempted.
				PanelManager.Instance.OpenPanel (PANEL.GAME_SELECTION);
				return;
			}

			if (PlatformSharedDataManager.Instance.AutomaticallyLogInCurrentUser ())
				PlatformDebugConsole.Print ("***** About to automically login in User");


			// A requested toPanel only opens when both the user ID and the access token are
			// present; otherwise AutoLogin runs, and toPanel is cleared in both cases.
			if (toPanel != PANEL.NONE) 
			{
				if (NetworkID.UserID == string.Empty || NetworkID.UserAccessToken == string.Empty) 
				{
					toPanel = PANEL.NONE;
					AutoLogin ();
				} 
				else 
				{
					PanelManager.Instance.OpenPanel (toPanel);
					if (Constants.NEED_SUBMIT_CREDIT)
						SendCacheData ();
				}
                toPanel = PANEL.NONE;
			} 
			else 
			{
			    AutoLogin();
            }
		}

		void AutoLogin()
		{
			// A missing stored ID or token means no automatic login, so the login choice panel
			// opens.
			if (NetworkID.UserID == string.Empty || NetworkID.UserAccessToken == string.Empty)
            {
				PanelManager.Instance.OpenPanel (PANEL.LOGIN_CHOICE);
				return;
			}

			// 네트워킹 최대 시간 안에 연결이 되었는지 체크
			if (NetworkListener.Instance.AbleToConnectWithNetwork(false)) {
                
                // Online, a stored guest flag logs in as guest before any terms check; other users
                // need agreement first, then log in with Facebook or email depending on the stored
                // flag.
                if (PlayerPrefs.GetInt("BigTimeGuestUser") == 1){
                    
                    LoginManager.Instance.LoginUser(LOGIN_TYPE.GUEST);

                    return;
                }
                if ( PlayerPrefs.GetInt("BigTimePlayerHasAgreedToTerms", 0) == 1 || LoginManager.Instance.AgreementComplete )
				{
			        if (PlayerPrefs.GetInt("BigTimeFacebookUser") == 1)
			        {
				        LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK);
			        }
			        else
			        {
				        LoginManager.Instance.LoginUser(LOGIN_TYPE.EMAIL, new EmailInfo());
			        }
                        
                }
                else{
                    
                    PanelManager.Instance.OpenPanel(PANEL.AGREEMENT);
                    
                }
            } else {

                // 네트워크 연결되기 전, 오프라인에 경우
                if (PlayerPrefs.GetInt("BigTimeGuestUser") == 1){
                    
                    // Offline, the agreement check is skipped and the same guest, Facebook, email
                    // order is used with isOffline set.
                    LoginManager.Instance.LoginUser(LOGIN_TYPE.GUEST, isOffline:true);

                } else if (PlayerPrefs.GetInt("BigTimeFacebookUser") == 1) {

                    LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, isOffline:true);

                } else {

                    LoginManager.Instance.LoginUser(LOGIN_TYPE.EMAIL, new EmailInfo(), isOffline:true);
                }
                }
        }

		void SendCacheData ()
		{
			// The credit flag is cleared before submitting, so only one submission passes true
			// each time the flag is set; the ticket strip is refreshed either way.
			if (Constants.NEED_SUBMIT_CREDIT) {
				
				Constants.NEED_SUBMIT_CREDIT = false;

                ScoreManager.Instance.SubmitLastQueue (true);

			} else {
				ScoreManager.Instance.SubmitLastQueue (false);
			}

			ForegroundManager.Instance.stripPanel.UpdateTicketOnly (true);

		}
		
        // ---------------------------
        //			UPDATE
        // ---------------------------
        void Update()
        {
			// Touch effects play only outside the game scene and only while a panel is open.
			if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene != SCENE.GAME) ||
			    (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene != SCENE.GAME)) {

				if (PanelManager.Instance.type != PANEL.NONE) 
				{
					foreach (Touch touch in Input.touches) 
					{
						if (touch.phase == TouchPhase.Began) 
						{
							ForegroundManager.Instance.PlayTouchEffectAtPosition (touch.position);
						}
					}
				}

				
			}
		
			// Permission is asked once no overlay is visible and the resolution is set; a false
			// return from the popup leaves the flag clear, so the next frame tries again.
			if (!_notificationPermissionAsked && !ForegroundManager.Instance.UIOverlayIsVisible() && ResolutionManager.Instance.ResolutionSet)
			{
				if (Singleton<PushManager>.Instance.NeedToAskPermission)
				{
					_notificationPermissionAsked = Singleton<PushManager>.Instance.ShowPushNotificationPopUp();
				}
				else
				{
					_notificationPermissionAsked = true;
				}
			}
		}
	}
}
