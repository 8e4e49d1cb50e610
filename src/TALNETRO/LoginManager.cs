/*
 * Runs sign-in in two stages: the app first gets app credentials, registering when NetworkID lacks
 * them, and then the user signs in by Facebook, email or guest. EmailInfo carries the user's
 * credentials, preloaded from PlayerPrefs. LoginManager is a single shared instance that listens
 * to NetworkCommunication events. LoginUser defers itself through LoginApp and ReLogin until app
 * login finishes. It then sends a first-time or returning request, depending on whether NetworkID
 * already holds a user ID and access token.
 */
using System.Collections.Generic;
using UnityEngine;
using LanlaTix;

namespace TALNETRO
{
    public class EmailInfo
    {
        public string name;
        public string lastName;
        public string email;
        public string password;

        /// <summary>
        /// Starts with empty names and the saved email and password. A non-empty saved password
        /// goes through Encryption.Decrypt; if that throws, the stored text is kept unchanged.
        /// </summary>
        public EmailInfo() {
            name = string.Empty;
            lastName = string.Empty;
            email = PlayerPrefs.GetString("BigTimeEmail", string.Empty);
            password = PlayerPrefs.GetString("BigTimePassword", string.Empty);
            if (password != string.Empty) {
                try {
                    password = Encryption.Decrypt(Constants.ENCRYPTION_PASSWORD_KEY, Constants.ENCRYPTION_SALT_VALUE, password);
                } catch (System.Exception) {
                    // kept as typed by an earlier version
                }
            }
        }
            
    }
    
	public class LoginManager
	{
		private LOGIN_TYPE _loginType;
        private EmailInfo _info;
        private bool _isAppLogin;

		private LoginManager() {
			_loginType = LOGIN_TYPE.NONE;
            _isAppLogin = false;
            _info = new EmailInfo();
            NetworkCommunication.OnLoginAppFinished += OnAppLoggedIn;
            NetworkCommunication.OnAdMediationInfoReturned += OnMediationResponse;
		}

		public static LoginManager Instance {
			get {
				return Nested.instance;
			}
		}

		public LOGIN_TYPE loginType {
			get {
				return _loginType;
			}
			set {
				_loginType = value;
			}
		}

        ~LoginManager() {
            NetworkCommunication.OnLoginAppFinished -= OnAppLoggedIn;
            NetworkCommunication.OnAdMediationInfoReturned -= OnMediationResponse;
        }

        /// <summary>
        /// Single pending action. A second LoginApp call before app login finishes replaces it, and
        /// OnAppLoggedIn clears it after one run.
        /// </summary>
        private System.Action _callback;

        /// <summary>
        /// Reached from the OnLoginAppFinished event after registration, or directly from LoginApp.
        /// Setting _isAppLogin sends the next LoginUser call to the user-login branches.
        /// </summary>
        private void OnAppLoggedIn() {
            Constants.IS_FIRST_PLAY = true;
            _isAppLogin = true;
            if(_callback != null) {
                _callback();
                _callback = null;
            }
        }

        public bool AgreementComplete;

        /// <summary>
        /// Empties the list the event passes in, so any subscriber that reads it after this handler
        /// finds no entries.
        /// </summary>
        private void OnMediationResponse(List<Mediation> list) {
            list.Clear();
        }

        /// <summary>
        /// With AppID or AppToken empty, or forceRegister set, it sends a registration request and
        /// the callback waits for the finish event. Otherwise it runs the callback before
        /// returning.
        /// </summary>
        public void LoginApp(System.Action callback ,bool forceRegister = false) {
            _callback = callback;
            if (NetworkID.AppID == string.Empty || NetworkID.AppToken == string.Empty||forceRegister) {
                Constants.IS_REGISTER = true;
                NetworkCommunication.Instance.RegisterApp();
            }
            else
            {
                Constants.IS_REGISTER = false;
                OnAppLoggedIn();
            }
        }

        /// <summary>
        /// Example: with no app credentials and isOffline false, it calls LoginApp(ReLogin). Once
        /// app login finishes, ReLogin calls this again and a user branch runs. With isOffline true
        /// that app step is skipped.
        /// </summary>
        public void LoginUser(LOGIN_TYPE type , EmailInfo info = null, bool registerFromGuest = false, bool isOffline = false) {

            _loginType = type;
            // A null info keeps the earlier credentials for later ReLogin calls.
            if (info != null && info != _info) {
                _info = info;
            }

            if (NetworkID.AppID == string.Empty || NetworkID.AppToken == string.Empty) {
                _isAppLogin = false;
            }
				
			if (registerFromGuest) {
				NetworkCommunication.Instance.setGuestId = PlayerPrefs.GetString ("BigTimeGuestID", string.Empty);
			}

            if (_isAppLogin == false && !isOffline)
            {
                LoginApp(ReLogin);
            }
            else if (NetworkID.UserID == string.Empty || NetworkID.UserAccessToken == string.Empty || registerFromGuest)
            {
                // First-time branch. EMAIL is sent only when both email and password are
                // non-empty; NONE does nothing.
                switch (_loginType) {
                    case LOGIN_TYPE.FACEBOOK:
                        FacebookManager.Instance.CheckFacebookInit(false);
                        break;
                    case LOGIN_TYPE.EMAIL:
                        if (_info.email != string.Empty && _info.password != string.Empty) {
                            NetworkCommunication.Instance.LoginWithEmail(_info.email, _info.password);
                        }
                        break;
                    case LOGIN_TYPE.REGISTER_EMAIL:
					NetworkCommunication.Instance.RegisterWithEmail(_info.name, _info.lastName, _info.email, _info.password);
                        break;
                    case LOGIN_TYPE.GUEST:
					NetworkCommunication.Instance.LoginWithGuest(false);
                        break;
                }
            }
            else {
                // Returning branch: each request passes true. REGISTER_EMAIL has no case here, so
                // it sends nothing.
                switch (_loginType) {
                    case LOGIN_TYPE.FACEBOOK:
                        FacebookManager.Instance.CheckFacebookInit(true);
                        break;
                    case LOGIN_TYPE.EMAIL:
                        NetworkCommunication.Instance.LoginWithEmail(_info.email, _info.password,true);
                        break;
                    case LOGIN_TYPE.GUEST:
                        NetworkCommunication.Instance.LoginWithGuest(true);
                        break;
                }
            }
        }

        /// <summary>
        /// LoginApp callback. The registerFromGuest and isOffline flags of the first call fall back
        /// to their defaults.
        /// </summary>
        public void ReLogin() {
            LoginUser(_loginType, _info);
        }

        class Nested{
			internal static readonly LoginManager instance = new LoginManager();
		}
	}

}
