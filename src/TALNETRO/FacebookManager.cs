/*
 * Wraps the Facebook SDK in a singleton that lives across scenes and logs the player in, shares
 * links, sends app requests, and matches stored invited-friend names against the friend list. The
 * SDK callbacks for init, login, sharing, installed friends and app requests store a result and
 * raise an _isWaitingFor flag. Init and login wait one end-of-frame before raising theirs. Update
 * polls these flags and runs the follow-up step. The login path is CheckFacebookInit or
 * CallFBSwitch, then InitFB, FB.Init, DoAfterInit, Login, FB.LogInWithReadPermissions and
 * DoAfterLogin. Along the way, _isSwitch, _needCache and _leaderCallback decide what a successful
 * login does.
 */
using UnityEngine;
using UnityEngine.Analytics;
using Facebook.MiniJSON;

using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;
using System.Linq;
using SmartLocalization;
using Newtonsoft.Json;

namespace TALNETRO
{
	public class FacebookManager : MonoBehaviour
	{
		/// <summary>
		/// Cached component returned by Instance; filled lazily on first access.
		/// </summary>
		private static FacebookManager instance = null;

		/// <summary>
		/// True while a token-expiry re-login started by FBTokenExpiration or
		/// FBTokenExpirationLeader is in progress, so repeated expiry reports are ignored;
		/// DoAfterLogin clears it.
		/// </summary>
		private bool _isTokenExpired;

		/// <summary>
		/// Lets other code read or reset the expiry guard directly.
		/// </summary>
		public bool isTokenExpiration
		{
			get{ return _isTokenExpired; }
			set{ _isTokenExpired = value; }
		}

		public static FacebookManager Instance
		{
			get
			{
				// First access looks for an existing component in the scene and, if there is none,
				// creates a new GameObject carrying one, so callers never get null.
				if (instance == null)
				{
					instance = (FacebookManager)FindObjectOfType(typeof(FacebookManager));

					if (instance == null)
					{
						instance = new GameObject("FacebookManager").AddComponent<FacebookManager>();
					}
				}

				return instance;
			}
		}

		private void Awake()
		{
			_isTokenExpired = false;
			// Keeps the manager and its pending flags and callbacks alive across scene loads,
			// which the SDK callbacks rely on.
			DontDestroyOnLoad(this.gameObject);
		}

		#region FB HANDLING

		/// <summary>
		/// Runs the deferred follow-ups raised by SDK callbacks on the main loop; each handler
		/// clears its own flag before acting, so a raised flag is handled once.
		/// </summary>
		private void Update ()
		{
			if (_isWaitingForInit)
			{
				DoAfterInit ();
			}

			if (_isWaitingForLogin)
			{
				DoAfterLogin ();
			}

			if (_isWaitingForInstall)
			{
				InstallFriendsCallback ();
			}

			if (_isWaitingForInvite)
			{
				InviteCallback ();
			}

			if (_isWaitingForShare)
			{
				ShareCallback ();
			}
		}

		/// <summary>
		/// Waits the given number of end-of-frames and then invokes the callback; with frame 0 or
		/// less the loop is skipped and the callback runs as soon as the coroutine starts.
		/// </summary>
		IEnumerator WaitForFrame (System.Action callback = null, int frame = 1)
		{
			int frameCount = frame;

			while (frameCount > 0)
			{
				frameCount--;
				yield return new WaitForEndOfFrame ();
			}
			if (callback != null)
			{
				callback ();
			}
		}
		#region Facebook Login

		/// <summary>
		/// True when the login should switch the current user to Facebook rather than log in fresh;
		/// also stops Cancel from forcing a logout.
		/// </summary>
		private bool _isSwitch;
		/// <summary>
		/// Passed to LoginWithFacebook; set from the isCache argument of CheckFacebookInit.
		/// </summary>
		private bool _needCache;
		private bool _isWaitingForInit;
		private bool _isWaitingForLogin;

		/// <summary>
		/// Nothing happens when HidePlatformVisually reports true; otherwise pending init and login
		/// flags are cleared, then either the SDK is initialized or, if it already is, the
		/// post-init step runs at once.
		/// </summary>
		void InitFB ()
		{
			if (MiniGameProperties.Instance.HidePlatformVisually ())
			{
				return;
			}

			_isWaitingForInit = false;
			_isWaitingForLogin = false;
			if (!FB.IsInitialized) {
				FB.Init(OnInitComplete, OnHideUnity, null);
			}
			else
			{
				DoAfterInit ();
			}
		}

		/// <summary>
		/// Deferred one frame and routed through Update rather than continuing inside the SDK
		/// callback.
		/// </summary>
		void OnInitComplete()
		{
			StartCoroutine (WaitForFrame (DoneInit));
		}

		void DoneInit ()
		{
			_isWaitingForInit = true;
		}

		/// <summary>
		/// Runs from Update after init; on success it reports app activation and proceeds to Login,
		/// otherwise it only logs.
		/// </summary>
		void DoAfterInit()
		{
			_isWaitingForInit = false;
			_isWaitingForLogin = false;
			if (FB.IsInitialized)
			{
				FB.ActivateApp ();
				Login ();
			}
			else
			{
				Debug.Log("Facebook Init Failed");
			}
		}

		/// <summary>
		/// If a session already exists, the login step is skipped and the success branch runs
		/// directly. A pending leader callback takes priority and is cleared after one use.
		/// Otherwise _isSwitch chooses between switching the user and logging in with the
		/// _needCache value.
		/// </summary>
		void Login()
		{
			if (MiniGameProperties.Instance.HidePlatformVisually ()) {
				return;
			}

			if(FB.IsLoggedIn)
			{
				Handheld.StopActivityIndicator ();

				if (_leaderCallback != null)
				{
					_leaderCallback ();
					_leaderCallback = null;
				}
				else
				{
					_leaderCallback = null;
					if (_isSwitch)
					{
						NetworkCommunication.Instance.SwitchUserToFacebook();
					}
					else
					{
						Debug.Log("FacebookManager _needCache = " + _needCache);
						NetworkCommunication.Instance.LoginWithFacebook(_needCache);
					}
				}
			}
			else
			{
				Debug.Log ("FacebookManager FB.LogInWithReadPermissions");
				// Requests profile, email and friends permissions; the result arrives in
				// FacebookLoginCallback.
				FB.LogInWithReadPermissions(new List<string>(){"public_profile", "email", "user_friends"}, FacebookLoginCallback);
			}
		}

		/// <summary>
		/// Freezes game time while the SDK hides the game and restores normal speed when it is
		/// shown again.
		/// </summary>
		void OnHideUnity(bool isGameShown)
		{
			if (!isGameShown)
			{
				Time.timeScale = 0.0f;
			}
			else
			{
				Time.timeScale = 1.0f;
			}
		}

		void FacebookLoginCallback(IResult result)
		{
			StartCoroutine (WaitForFrame (DoneLogin));
		}

		void DoneLogin ()
		{
			_isWaitingForLogin = true;
		}

		/// <summary>
		/// Handles the login result from Update and clears the expiry guard whether or not the
		/// login succeeded. On success it follows the same priority as Login: leader callback, then
		/// switch, then login. On failure it drops the cache request and leader callback and shows
		/// the cancelled popup.
		/// </summary>
		void DoAfterLogin()
		{
			_isWaitingForInit = false;
			_isWaitingForLogin = false;
			_isTokenExpired = false;
			if (FB.IsLoggedIn)
			{
				Handheld.StopActivityIndicator ();
				if (_leaderCallback != null)
				{
					_leaderCallback ();
					_leaderCallback = null;
				}
				else if (_isSwitch)
				{
					NetworkCommunication.Instance.SwitchUserToFacebook();
				}
				else
				{
					NetworkCommunication.Instance.LoginWithFacebook (_needCache);
				}
			}
			else
			{
				_needCache = false;
				_leaderCallback = null;
				DoLogout();
			}
		}

		void DoLogout()
		{
			Handheld.StopActivityIndicator ();
			ForceLogout(false);
		}

		/// <summary>
		/// Hides the loader and shows either the generic error popup or the login-cancelled popup
		/// with an analytics event; both popups call Cancel when dismissed.
		/// </summary>
		void ForceLogout(bool isError = true)
		{
			ForegroundManager.Instance.HideLoader ();

			if (isError)
			{
				ForegroundManager.Instance.OpenPopupSimple (POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo ("err_problem"), null, null, data =>
					{
						Cancel();
					});
			}
			else
			{
				const string LOGIN_CANCELLED = "TALNETRO.Text.LoginCancel";
				string cancelText = LanguageManager.Instance.GetTextValue(LOGIN_CANCELLED);
				Analytics.CustomEvent("Facebook User Login Status", new Dictionary<string, object>()
					{
						{"Status", "Cancelled"}
					});

				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, cancelText, "Info", "Ok", data =>
					{
						Cancel();
					});
			}
		}

		/// <summary>
		/// Only outside a switch and only in the MAIN scene does this force a logout back to the
		/// last panel, or to LOGIN_CHOICE when the last panel was NONE_LOGIN. SINGLE_GAME_PLATFORM
		/// selects which manager holds the current scene.
		/// </summary>
		void Cancel ()
		{
			if (!_isSwitch)
			{
				if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN) ||
					(!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN))
				{
					if (PanelManager.Instance.lastType == PANEL.NONE_LOGIN)
					{
						NetworkCommunication.Instance.ForceLogout (PANEL.LOGIN_CHOICE);
					}
					else
					{
						NetworkCommunication.Instance.ForceLogout (PanelManager.Instance.lastType);
					}
				}
			}
		}

		/// <summary>
		/// Caller's action to run instead of the normal network login once Facebook login succeeds;
		/// it is cleared after being invoked.
		/// </summary>
		private System.Action _leaderCallback;

		/// <summary>
		/// Starts a Facebook login after showing a loader and checking connectivity. On the
		/// NONE_LOGIN panel, the first ShowLoader argument is true only in the GAME scene. On other
		/// panels the loader shows with true unless the panel is GAMEOVER, which shows none.
		/// </summary>
		public void CheckFacebookInit (bool isCache = false)
		{
			if (PanelManager.Instance.type == PANEL.NONE_LOGIN)
			{
				if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME) ||
					(!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME))
				{
					ForegroundManager.Instance.ShowLoader (true, false);
				}
				else
				{
					ForegroundManager.Instance.ShowLoader (false, false);
				}
			}
			else if (PanelManager.Instance.type != PANEL.GAMEOVER)
			{
				ForegroundManager.Instance.ShowLoader (true, false);
			}

			if (!NetworkListener.Instance.AbleToConnectWithNetwork (false))
			{
				// When offline, any leader callback is run immediately and cleared before the
				// connection is rechecked.
				if (_leaderCallback != null)
				{
					_leaderCallback ();
					_leaderCallback = null;
				}

				// The recheck callback receives 1.0f as its last argument. If the device is still
				// offline and no leader callback remains, a cached request still calls
				// LoginWithFacebook. Otherwise a no-internet popup leads back to LOGIN_CHOICE,
				// switching to the MAIN scene first if needed.
				NetworkCommunication.Instance.CheckConnectionWithCallback (() =>
					{
						if (!NetworkListener.Instance.AbleToConnectWithNetwork (false))
						{
							if (_leaderCallback == null)
							{
								if (isCache)
								{
									NetworkCommunication.Instance.LoginWithFacebook (isCache);
								}
								else
								{
									ForegroundManager.Instance.OpenPopupSpecial (POPUP.NO_INTERNET, Constants.GetSpecialInfo ("no_internet"), null, null, type =>
										{
											if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN) ||
												(!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN))
											{
												PanelManager.Instance.OpenPanel (PANEL.LOGIN_CHOICE);
											}
											else if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
											{
												PlatformPanelManager.Instance.SwitchScene (SCENE.MAIN, PANEL.LOGIN_CHOICE);
											}
											else
											{
												SceneManager.Instance.SwitchScene (SCENE.MAIN, PANEL.LOGIN_CHOICE);
											}
										});
								}
							}
						}
						else
						{
							// Back online: a normal (non-switch) login is started with the
							// requested cache setting.
							_needCache = isCache;
							_isSwitch = false;
							InitFB ();
						}
					}, 1.0f);
			}
			else
			{
				_needCache = isCache;
				_isSwitch = false;
				InitFB ();
			}
		}

		/// <summary>
		/// Starts the login flow in switch mode, so success calls SwitchUserToFacebook.
		/// </summary>
		public void CallFBSwitch ()
		{
			Debug.Log("CallFBSwitch");
			_isSwitch = true;
			InitFB ();
		}

		/// <summary>
		/// Re-login after token expiry with caching; the guard makes calls ignored until
		/// DoAfterLogin resets it. It runs through CheckFacebookInit, which sets _isSwitch to false
		/// before InitFB.
		/// </summary>
		public void FBTokenExpiration (bool isSwitch = false)
		{
			if (!_isTokenExpired)
			{
				_isSwitch = isSwitch;
				_isTokenExpired = true;
				_leaderCallback = null;
				CheckFacebookInit (true);
			}
		}

		/// <summary>
		/// Same as FBTokenExpiration, but the given callback replaces the network login once
		/// Facebook login succeeds or the device is found offline.
		/// </summary>
		public void FBTokenExpirationLeader (System.Action callback = null)
		{
			if (!_isTokenExpired)
			{
				_isTokenExpired = true;
				_leaderCallback = callback;
				CheckFacebookInit (true);
			}
		}

		public void CallFBLogout ()
		{
			if (FB.IsLoggedIn)
			{
				Debug.Log ("FB Logout");
				FB.LogOut ();
			}
		}
		#endregion
		#region Facebook Like

		/// <summary>
		/// Set by OnApplicationPause; OpenFacebookPage reads it to tell whether the app URL took
		/// the player out of the game.
		/// </summary>
		private bool _leftApp;
		private bool _clickFBLike;

		/// <summary>
		/// The app URL is used only on Android when the package check finds the Facebook app
		/// installed; the &amp;&amp; keeps the Android-only check from running on other platforms.
		/// </summary>
		public void LikeUsOnFacebook ()
		{
			_clickFBLike = true;
			if (Application.platform == RuntimePlatform.Android && checkPackageAppIsPresent("com.facebook.katana"))
				Application.OpenURL("fb://page/000000000000000");
			else
				Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
		}

		/// <summary>
		/// Tries the app URL, waits one second, and falls back to the web page if the game was
		/// never paused in that time; both branches end by clearing the two flags.
		/// </summary>
		IEnumerator OpenFacebookPage ()
		{
			_leftApp = false;
			Application.OpenURL("fb://profile/000000000000000");

			yield return new WaitForSeconds(1.0f);

			if (_leftApp)
			{
				_leftApp = false;
				if(_clickFBLike)
				{
					_clickFBLike = false;
				}
			}
			else
			{
				Application.OpenURL("https://www.facebook.com/ExampleGamePage/");

				yield return new WaitForSeconds(1.0f);

				_leftApp = false;
				if(_clickFBLike)
				{
					_clickFBLike = false;
				}
			}
		}

		private void OnApplicationPause (bool paused)
		{
			if (paused)
			{
				_leftApp = true;
			}
		}
		#endregion
		#region Facebook Share

		/// <summary>
		/// Asks the Android PackageManager for all installed packages through JNI. It returns true
		/// at the first package whose name exactly equals the argument, disposing each package
		/// entry after reading its name.
		/// </summary>
		private bool checkPackageAppIsPresent(string package) {
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

			AndroidJavaObject installedPackages = packageManager.Call<AndroidJavaObject>("getInstalledPackages",0);
			int size = installedPackages.Call<int>("size");

			for(int i=0;i< size; i++) {
				AndroidJavaObject appInfo = installedPackages.Call<AndroidJavaObject>("get",i);
				string packageName = appInfo.Get<string>("packageName");
				appInfo.Dispose();
				if(packageName.CompareTo(package) == 0) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shares only when the stored Facebook-user PlayerPrefs flag is 1 (GetInt returns 0 when
		/// the key is missing). The player must also be online and logged in. Otherwise it shows
		/// either a no-internet popup or a prompt to connect Facebook. Uri construction throws on a
		/// malformed URL.
		/// </summary>
		public void ShareUsOnFacebook (string pictureURL = "https://www.games.example/s/img/share_image.jpg",
			string bigText = "Play FREE GAMES for a chance to WIN WEEKLY CASH!",
			string smallText = "Big Time - Play. Earn. Win!",
			string linkURL = "https://www.games.example/r")
		{
			if (PlayerPrefs.GetInt ("BigTimeFacebookUser") == 1)
			{
				if (NetworkListener.Instance.AbleToConnectWithNetwork (false) && FB.IsLoggedIn)
				{
					System.Uri contentURL = new System.Uri (linkURL);
					System.Uri pictureUri = new System.Uri (pictureURL);

					bigText = string.Empty;
					smallText = string.Empty;

					FB.ShareLink (contentURL, bigText, smallText, pictureUri);
				}
				else
				{
					ForegroundManager.Instance.OpenPopupSpecial (POPUP.NO_INTERNET, Constants.GetSpecialInfo ("no_internet"));
				}
			}
			else
			{
				string fbShare = LanguageManager.Instance.GetTextValue ("TALNETRO.Text.FBShare");
				string fbConnect = LanguageManager.Instance.GetTextValue ("TALNETRO.Header.ConnectFB");

				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, fbShare, fbConnect, "Ok", null);
			}
		}

		/// <summary>
		/// Result of the last share, delivered to _shareCallback by ShareCallback on the next
		/// Update.
		/// </summary>
		private bool _shareSucceed;
		private bool _isWaitingForShare;

		private System.Action<bool> _shareCallback;

		/// <summary>
		/// Like ShareUsOnFacebook, but the caller's callback receives the share outcome through
		/// FacebookShareCallback and ShareCallback.
		/// </summary>
		public void ShareUsOnFBWithCallBack (string pictureURL = "https://www.games.example/s/img/share_image.jpg",
			System.Action<bool> callback = null,
			string bigText = "Play FREE GAMES for a chance to WIN WEEKLY CASH!",
			string smallText = "Big Time - Play. Earn. Win!",
			string linkURL = "https://www.games.example/r")
		{
			if (PlayerPrefs.GetInt ("BigTimeFacebookUser") == 1)
			{
				if (NetworkListener.Instance.AbleToConnectWithNetwork (false) && FB.IsLoggedIn)
				{
					_shareCallback = callback;

					System.Uri contentURL = new System.Uri (linkURL);
					System.Uri pictureUri = new System.Uri (pictureURL);

					bigText = string.Empty;
					smallText = string.Empty;

					FB.ShareLink (contentURL, 
						bigText,
						smallText,
						pictureUri, 
						FacebookShareCallback);
				}
				else
				{
					ForegroundManager.Instance.OpenPopupSpecial (POPUP.NO_INTERNET, Constants.GetSpecialInfo ("no_internet"));
				}
			}
			else
			{
				_shareCallback = null;
				string fbShare = LanguageManager.Instance.GetTextValue ("TALNETRO.Text.FBShare");
				string fbConnect = LanguageManager.Instance.GetTextValue ("TALNETRO.Header.ConnectFB");

				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, fbShare, fbConnect, "Ok", null);
			}
		}

		/// <summary>
		/// A null result, error, cancellation or empty raw result records failure and raises the
		/// share flag. A raw JSON result is scanned for a cancelled key.
		/// </summary>
		void FacebookShareCallback (IResult result)
		{
			if (result == null)
			{
				_shareSucceed = false;
                _isWaitingForShare = true;
                return;
			}
			if (!string.IsNullOrEmpty (result.Error))
			{
				_shareSucceed = false;
				_isWaitingForShare = true;
			}
			else if (result.Cancelled)
			{
				_shareSucceed = false;
				_isWaitingForShare = true;
            }
			else if (!string.IsNullOrEmpty (result.RawResult))
			{
				Dictionary<string, object> json = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.RawResult);

				foreach (KeyValuePair<string, object> entry in json)
				{
					switch (entry.Key)
					{
					case "cancelled":
						{
							// An explicit "true" cancelled value calls the callback with false
							// right away and returns without raising the flag, so ShareCallback
							// does not fire for this case.
							if (entry.Value.ToString().ToLower() == "true")
							{
								if (_shareCallback != null)
								{
									_shareCallback (false);
								}
								return;
							}
							break;
						}
					}
				}
				_shareSucceed = true;
				_isWaitingForShare = true;
			}
			else
			{
				_shareSucceed = false;
				_isWaitingForShare = true;
			}
		}

		void ShareCallback ()
		{
			_isWaitingForShare = false;
			if (_shareCallback != null)
			{
				_shareCallback (_shareSucceed);
			}
		}
		#endregion
		#region Get Installed Friends

		/// <summary>
		/// Raised with _friendsInstall when the installed-friends check finishes; Update then calls
		/// InstallFriendsCallback.
		/// </summary>
		private bool _isWaitingForInstall;
		private string[] _friendsInstall;

		private System.Action<string[]> _installedFriendsCallback;

		/// <summary>
		/// Delivers null through Update when no invite list is stored or the player is not a
		/// logged-in Facebook user. Otherwise it queries /me/friends and finishes in
		/// APIInstalledCallback.
		/// </summary>
		public void CheckInstalledFriends (System.Action<string[]> callback)
		{
			_installedFriendsCallback = callback;

			string currentInviteList = PlayerPrefs.GetString ("BigTimeFacebookInvite", string.Empty);
			if (currentInviteList == string.Empty)
			{
				_friendsInstall = null;
				_isWaitingForInstall = true;
				return;
			}
			if (FB.IsLoggedIn && PlayerPrefs.GetInt ("BigTimeFacebookUser") == 1)
			{
				FB.API ("/me/friends", HttpMethod.GET, APIInstalledCallback);
			}
			else
			{
				_friendsInstall = null;
				_isWaitingForInstall = true;
			}
		}

		/// <summary>
		/// Every failure path sets the result to null and still raises the flag, so the caller's
		/// callback always runs once the API answers.
		/// </summary>
		void APIInstalledCallback (IResult result)
		{
			if (result == null)
			{
				_friendsInstall = null;
				_isWaitingForInstall = true;
				return;
			}
			if (!string.IsNullOrEmpty(result.Error)) //error
			{
				_friendsInstall = null;
				_isWaitingForInstall = true;
			}
			else if(result.Cancelled)
			{
				_friendsInstall = null;
				_isWaitingForInstall = true;
			}
			else if(!string.IsNullOrEmpty(result.RawResult))
			{
				// The stored invite list is comma-separated friend names.
				string friendsInvited = PlayerPrefs.GetString ("BigTimeFacebookInvite", string.Empty);
				string[] friends = friendsInvited.Split (',');
				List<string> installedIDs = new List<string> ();
				List<string> friendsList = new List<string> (friends);

				try
				{
					Dictionary<string, object> jsonData = Json.Deserialize (result.RawResult) as Dictionary<string, object>;
					object friendsData = 0;
					if (jsonData.TryGetValue ("data", out friendsData))
					{
						List<object> list = (List<object>)friendsData;

						for (int i = 0; i < list.Count; i++)
						{
							// A friend matches when its name equals a stored name
							// case-insensitively; only the first 50 stored names are compared.
							// Matches are removed from the list and their ids collected.
							string name = ((Dictionary<string, object>)list[i])["name"].ToString ();
							string id = ((Dictionary<string, object>)list[i])["id"].ToString ();

							int num = friends.Length;
							if (num > 50)
							{
								num = 50;
							}
							for (int j = 0; j < num; j++)
							{
								if (name.ToLower () == friends [j].ToLower ())
								{
									friendsList.Remove (friends [j]);
									installedIDs.Add (id);
								}
							}
						}

						// Rebuilds the list from unmatched names, skipping repeats by searching
						// with commas on both sides. For example, stored "Ann,Bob,Bob" with Ann
						// found gives "Bob,", then "Bob" after the trailing comma is removed. The
						// key is deleted when nothing is left.
						string newInviteList = string.Empty;
						if (friendsList.Count > 0)
						{
							for (int i = 0; i < friendsList.Count; i++)
							{
								if (("," + newInviteList).IndexOf ("," + friendsList [i] + ",") == -1)
								{
									newInviteList += friendsList [i] + ",";
								}
							}
							if (newInviteList.Length > 0)
							{
								newInviteList = newInviteList.Remove (newInviteList.Length - 1, 1);
							}
							PlayerPrefs.SetString ("BigTimeFacebookInvite", newInviteList);
						}
						else
						{
							PlayerPrefs.DeleteKey ("BigTimeFacebookInvite");
						}

						_friendsInstall = installedIDs.ToArray ();
						_isWaitingForInstall = true;
						installedIDs.Clear ();
					}
				}
				catch (System.Exception)
				{
					_friendsInstall = null;
					_isWaitingForInstall = true;
				}
			}
			else
			{
				_friendsInstall = null;
				_isWaitingForInstall = true;
			}
		}

		void InstallFriendsCallback ()
		{
			_isWaitingForInstall = false;
			if (_installedFriendsCallback != null)
			{
				_installedFriendsCallback (_friendsInstall);
			}
		}
		#endregion
		#region Invite on Facebook

		/// <summary>
		/// Set to true on every completion path of the friend-list request and after an invite
		/// finishes; nothing in this class resets it.
		/// </summary>
		public static bool IsInviteDone = false;

		private bool _inviteSucceed;
		private bool _isWaitingForInvite;
		/// <summary>
		/// Chooses between sending invites directly and opening the invite popup after the friend
		/// list loads.
		/// </summary>
		private bool _isInvite50;

		private System.Action<bool> _inviteCallback;

		/// <summary>
		/// Handles the friend-list response. Any failure hides the loader and marks the invite as
		/// done. On success it fills PopupInvite.Friends with name, id, a placeholder email "@" and
		/// the picture URL when picture data is present.
		/// </summary>
		void APICallback (IResult result)
		{
			if (result == null)
			{
                ForegroundManager.Instance.HideLoader ();
				IsInviteDone = true;
                return;
			}
			if (!string.IsNullOrEmpty(result.Error)) //error
			{
                ForegroundManager.Instance.HideLoader ();
				IsInviteDone = true;
            }
			else if(result.Cancelled) 
			{
				ForegroundManager.Instance.HideLoader ();
				IsInviteDone = true;
			}	
			//Success
			else if(!string.IsNullOrEmpty(result.RawResult))
			{
				try
				{
					Dictionary<string, object> jsonData = Json.Deserialize (result.RawResult) as Dictionary<string, object>;
					object friendsData = 0;
					if (jsonData.TryGetValue ("data", out friendsData))
					{
						List<object> list = (List<object>)friendsData;
						PopupInvite.Friends = new List<LanlaTix.FacebookFriend>();
						for (int i = 0; i < list.Count; i++)
						{
							LanlaTix.FacebookFriend friend = new LanlaTix.FacebookFriend ();
                            friend.name = ((Dictionary<string, object>)list [i]) ["name"].ToString();
                            friend.id = ((Dictionary<string, object>)list [i]) ["id"].ToString();
							friend.email = "@";
							Dictionary<string, object> jsonPicture = ((Dictionary<string, object>)list [i])["picture"] as Dictionary<string, object>;
							object urlPicture = 0;
							if (jsonPicture.TryGetValue ("data", out urlPicture))
							{
								friend.picture = ((Dictionary<string, object>)urlPicture)["url"].ToString();
							}
							PopupInvite.Friends.Add (friend);
						}

						// Shuffles the friends and invites up to 50 of them. The names and
						// marked-up emails are built as parallel comma lists, and the trailing
						// comma is then removed from each.
						if (_isInvite50)
						{
							Utilities.ShuffleFast (PopupInvite.Friends);
							string displayName = PlayerProfile.FirstName + " invited you to play Big Time";

							string friendsName = string.Empty;
							string friendsEmail = string.Empty;
							int limit = Mathf.Min (PopupInvite.Friends.Count, 50);
							string[] inviteIDs = new string[limit];

							for (int i = 0; i < limit; i++)
							{
								inviteIDs [i] = PopupInvite.Friends [i].id;
								friendsName += PopupInvite.Friends[i].name + ",";
								friendsEmail += "$&$" + PopupInvite.Friends[i].email + "$&$-,";
							}

							friendsName = friendsName.Remove(friendsName.Length - 1, 1);
							friendsEmail = friendsEmail.Remove(friendsEmail.Length - 1, 1);

							ForegroundManager.Instance.HideLoader ();
							// On success, the invited names are stored as the invite list, later
							// checked by APIInstalledCallback, and sent as a pending referral.
							SendInviteFriends (inviteIDs, (bool success) =>
								{
									IsInviteDone = true;
									if (success)
									{
										PlayerPrefs.SetString ("BigTimeFacebookInvite", friendsName);
										string sendingFriends = GetSendingString(friendsName, friendsEmail);

										NetworkCommunication.Instance.AddPendingReferral (sendingFriends);
									}
								}, displayName);
						}
						else
						{
							ForegroundManager.Instance.OpenStaticPopup (POPUP.INVITE_FRIENDS);
						}
					}
				}
				catch (System.Exception)
				{
					ForegroundManager.Instance.HideLoader ();
					IsInviteDone = true;
				}
			}
			else
			{
				ForegroundManager.Instance.HideLoader ();
				IsInviteDone = true;
			}
		}

		/// <summary>
		/// Pairs each comma-separated name with the email at the same index. "Ann Lee,Bob" with
		/// emails "E1,E2" gives "Ann|LeeE1|Bob|E2": a space splits first and last name, one-word
		/// names get only "|", and names of three or more words keep just the first three.
		/// </summary>
		public string GetSendingString (string friends, string emails)
		{
			string[] tempFriends = friends.Split(',');
			string[] tempEmails = emails.Split(',');

			string sendingFriends = string.Empty;

			for (int i = 0; i < tempFriends.Length; i++)
			{
				string[] f = tempFriends [i].Split (' ');
				if (f.Length == 2)
				{
					sendingFriends += f [0] + "|" + f [1] + tempEmails [i] + "|";
				}
				else if (f.Length > 2)
				{
					sendingFriends += f [0] + "|" + f [1] + " " + f [2] + tempEmails [i] + "|";
				}
				else
				{
					sendingFriends += f [0] + "|" + tempEmails [i] + "|";
				}
			}

			// Drops the final "|"; an empty input would leave nothing to drop.
			sendingFriends = sendingFriends.Substring ( 0, sendingFriends.Length - 1);
			return sendingFriends;
		}

		/// <summary>
		/// Stores the callback and sends a Facebook app request to the given ids when the player is
		/// a logged-in Facebook user; otherwise it prompts to connect. The result arrives in
		/// AppRequestCallback.
		/// </summary>
		public void SendInviteFriends (string[] ids, System.Action<bool> inviteCallback = null, string msg = "Big Time - Play. Earn. Win!")
		{
			_inviteCallback = inviteCallback;

			if (FB.IsLoggedIn && PlayerPrefs.GetInt ("BigTimeFacebookUser") == 1)
			{
				FB.AppRequest (
					message: msg,
					to: ids.ToList (),
					filters: null,
					excludeIds: null,
					maxRecipients: 0,
					data: string.Empty,
					title: "Try Big Time for your chance to win real cash!",
					callback: AppRequestCallback
					);
			}
			else
			{
				string fbShare = LanguageManager.Instance.GetTextValue ("TALNETRO.Text.FBShare");
				string fbConnect = LanguageManager.Instance.GetTextValue ("TALNETRO.Header.ConnectFB");

				ForegroundManager.Instance.OpenPopup1Btn (POPUP.SIMPLE_DIALOG, fbShare, fbConnect, "Ok", null);
			}
		}

		/// <summary>
		/// A "cancelled" key in the JSON means failure. A "request" key means success, which resets
		/// the invite limit to 10 in Constants and PlayerPrefs. Every path raises the invite flag
		/// for Update.
		/// </summary>
		void AppRequestCallback (IResult result)
		{
			if (result == null)
			{
				_inviteSucceed = false;
				_isWaitingForInvite = true;
                return;
			}
			if (!string.IsNullOrEmpty (result.Error))
			{
				_inviteSucceed = false;
				_isWaitingForInvite = true;
            }
			else if (result.Cancelled)
			{
				_inviteSucceed = false;
				_isWaitingForInvite = true;
            }
			else if (!string.IsNullOrEmpty (result.RawResult))
			{
				Dictionary<string, object> data = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
				object value;

				if (data.TryGetValue ("cancelled", out value))
				{
					_inviteSucceed = false;
					_isWaitingForInvite = true;
				}
				else if (data.TryGetValue ("request", out value))
				{
					Constants.INVITE_LIMIT = 10;
					PlayerPrefs.SetInt("BigTimeFacebookInviteLimit", Constants.INVITE_LIMIT); // set invite limit to 10

					_inviteSucceed = true;
					_isWaitingForInvite = true;
				}
				else
				{
					_inviteSucceed = false;
					_isWaitingForInvite = true;
				}
			}
			else
			{
				_inviteSucceed = false;
				_isWaitingForInvite = true;
			}
		}

		/// <summary>
		/// Clears the flag before calling back, so each app request result is delivered once.
		/// </summary>
		void InviteCallback ()
		{
			_isWaitingForInvite = false;
			if (_inviteCallback != null)
			{
				_inviteCallback (_inviteSucceed);
			}
		}
		#endregion
		#endregion
	}
}
