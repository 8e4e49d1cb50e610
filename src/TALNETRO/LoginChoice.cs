/*
 * Presents the login choices (Facebook, email register, email login and guest) and adjusts its
 * layout in Awake from MiniGameProperties flags. Every click first requires
 * CheatCatchManager.HasGoodVersion. The email and guest choices simply open their panels. The
 * Facebook choice clears the stored guest ID, closes this panel and logs in through LoginManager
 * once the close completes. UpdateConnection reacts to the inherited connection flag: on connect
 * with _isFacebook set it starts a Facebook login, calling LoginApp first when the app is not
 * registered, and on disconnect it hides the loader.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Facebook.Unity;

namespace TALNETRO
{
	public class LoginChoice : Panel
	{
		#region Variables
		/// <summary>
		/// The 'Facebook login' button.
		/// </summary>
		public Button loginFacebookButton;
		/// <summary>
		/// The 'Email register' button.
		/// </summary>
		public Button registerEmailButton;
		/// <summary>
		/// The 'Email login' button.
		/// </summary>
		public Button loginEmailButton;
		/// <summary>
		/// The 'Guest login' button.
		/// </summary>
		public Button loginGuestButton;

		/// <summary>
		/// Marks a Facebook login that should run when the connection comes up; UpdateConnection
		/// clears it before acting, so each setting leads to at most one login.
		/// </summary>
		private bool _isFacebook;
		#endregion

		#region MonoBehaviour callback methods

		private void Awake() {
			// With the fun-text flag set, the strip text is hidden and the Or, Info and Facebook
			// button rects are moved to fixed anchored y positions.
			if (MiniGameProperties.Instance.ShowFunText()) {
				var stripText = transform.Find("StripText").gameObject;
				if (stripText != null) {
					stripText.SetActive(false);
				}
				var orRect = transform.Find("Or").GetComponent<RectTransform>();
				if (orRect != null) {
					orRect.anchoredPosition = new Vector2(orRect.anchoredPosition.x, -93.0f);
				}
				var infoRect = transform.Find("Info").GetComponent<RectTransform>();
				if (infoRect != null) {
					infoRect.anchoredPosition = new Vector2(infoRect.anchoredPosition.x, 47.0f);
				}
				var buttonParent = transform.Find("Buttons").gameObject;
				if (buttonParent != null) {
					var fbRect = buttonParent.transform.Find("FacebookButton").GetComponent<RectTransform>();
					if (fbRect != null) {
						fbRect.anchoredPosition = new Vector2(fbRect.anchoredPosition.x, 266.0f);
					}
				}
			}
			if (MiniGameProperties.Instance.HideBigTimeVisually()) {
				// Stays 0 when there is no parent RectTransform, which then makes the title width
				// 0.
				float parentWidth = 0;
				if (transform.parent != null) {
					RectTransform rTrans = transform.parent.GetComponent<RectTransform>();
					if (rTrans != null) {
						parentWidth = rTrans.rect.width;
					}
				}
				var stripBigTime = transform.Find("BigTime");
				if (stripBigTime != null) {
					var stripBigTimeObject = stripBigTime.gameObject;
					if (stripBigTimeObject != null) {
						var bigTimeRect = stripBigTimeObject.GetComponent<RectTransform>();
						if (bigTimeRect != null) {
							// The title width is 95% of the parent's width, so a parent 1080 wide
							// gives 1026; the height is kept.
							bigTimeRect.sizeDelta = new Vector2(parentWidth * 0.95f, bigTimeRect.sizeDelta.y);
						}
						var stripText = stripBigTimeObject.GetComponent<Text>();
						if (stripText != null) {
							var bigTimeName = MiniGameProperties.Instance.SpecialiOSName();
							// Falls back to a fixed name when SpecialiOSName is null or empty;
							// either name passes through SeperateByCapLetter before being
							// upper-cased.
							var finalName = !String.IsNullOrEmpty(bigTimeName) ? Conversion.SeperateByCapLetter(bigTimeName) : Conversion.SeperateByCapLetter("DaringDescent");
							stripText.text = finalName.ToUpper();
							// A name longer than 12 characters after SeperateByCapLetter switches
							// to the bold dynamic font and turns on best fit so it shrinks to the
							// rect.
							if (finalName.Length > 12) {
								Font alternativeFont = FontManager.Instance.GetBoldDynamicFont();
								if (alternativeFont != null && stripText.font != alternativeFont) {
									stripText.font = alternativeFont;
								}
								stripText.resizeTextForBestFit = true;
							}
						}
					}
				}
				var topLogos = transform.Find("LogoTop");
				if (topLogos != null) {
					var topLogosObject = topLogos.gameObject;
					if (topLogosObject != null) {
						var bigTimeLogos = topLogosObject.transform.Find("BigTimeLogo");
						var bigTimeObject = bigTimeLogos.gameObject;
						if (bigTimeObject != null) {
							bigTimeObject.SetActive(false);
						}
						var gameText = topLogosObject.transform.Find("Text");
						if (gameText != null) {
							var textObject = gameText.gameObject;
							if (textObject != null) {
								textObject.SetActive(false);
							}
						}
						var gameLogos = topLogosObject.transform.Find("GameLogo");
						if (gameLogos != null) {
							var gameObject = gameLogos.gameObject;
							if (gameObject != null) {
								if (gameObject.GetComponent<RectTransform>() != null) {
									// Centres the game logo horizontally by setting x to 0 while
									// keeping its y.
									gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, gameObject.GetComponent<RectTransform>().anchoredPosition.y);
								}
							}
						}
					}
				}
			}
		}

		private void OnEnable()
		{
			OnEnabled();
		}
		
		private void OnDisable()
		{
			OnDisabled();
		}
		
		#endregion
		
		#region Class methods
		
		public override void Init()
		{
			base.Init();
			_panelType = PANEL.LOGIN_CHOICE;
			_showGameIcons = false;
			InitiliazeTransition();
		}
		
		public override void OnPanelReady()
		{
			base.OnPanelReady();
			// Hides the loader once the panel is ready to use.
			ForegroundManager.Instance.HideLoader();
		}
		
		#endregion
		
		#region Events methods
		
		public override void AddListeners()
		{
			base.AddListeners();
			loginFacebookButton.onClick.AddListener(ClickLoginToFacebook);
			registerEmailButton.onClick.AddListener(ClickRegisterEmail);
			loginEmailButton.onClick.AddListener(ClickLoginToEmail);
			loginGuestButton.onClick.AddListener(ClickLoginGuest);
		}
		
		public override void RemoveListeners()
		{
			loginFacebookButton.onClick.RemoveAllListeners();
			registerEmailButton.onClick.RemoveAllListeners();
			loginEmailButton.onClick.RemoveAllListeners();
			loginGuestButton.onClick.RemoveAllListeners();
		}
		
		#endregion

		#region Inherited methods
		protected override void UpdateConnection() {
			// Runs the Facebook login only on a connect with the flag set; any disconnect just
			// hides the loader.
			if (_isConnect) {
				if (_isFacebook) {
					_isFacebook = false;
					// An unregistered app completes LoginApp first, and the Facebook login then
					// runs in its callback; a registered app logs in directly.
					if (!NetworkCommunication.Instance.registered) {
						LoginManager.Instance.LoginApp(()=>
						{
							LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, false);
						}, false);
					} else {
						LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, false);
					}
				}
			} else {
				ForegroundManager.Instance.HideLoader();
			}
		}
		#endregion

		#region Coroutines

		private void ClickLoginToFacebook()
		{
			// Each of the four click handlers returns silently when HasGoodVersion is false, with
			// no sound and no panel change.
			if (!CheatCatchManager.Instance.HasGoodVersion())
			{
				return;
			}
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			Cleanup();
			_isFacebook = false;
			PlayerPrefs.SetString("BigTimeGuestID", String.Empty);
			// The guest ID pref is cleared before the panel closes, and LoginToFacebook runs as
			// the close callback.
			PanelManager.Instance.CloseCurrentPanel(gameObject.GetComponent<Panel>(), LoginToFacebook);
		}

		private void LoginToFacebook()
		{
			_isFacebook = true;
			ForegroundManager.Instance.ShowLoader(false);
			_isFacebook = false;
			PlayerPrefs.SetString("BigTimeGuestID", String.Empty);
			// A Sign Up analytics event tagged as Facebook is sent on every Facebook tap, whether
			// or not the account is new, before the login request.
			var analyticsData = new Dictionary<string, object>();
			analyticsData.Add("User Type", "Facebook");
			Analytics.CustomEvent("Sign Up", analyticsData);
			LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, false);
		}

		private void ClickRegisterEmail()
		{
			if (!CheatCatchManager.Instance.HasGoodVersion())
			{
				return;
			}
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.REGISTER_EMAIL);
		}

		private void ClickLoginToEmail()
		{
			if (!CheatCatchManager.Instance.HasGoodVersion())
			{
				return;
			}
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.LOGIN_EMAIL);
		}

		private void ClickLoginGuest()
		{
			if (!CheatCatchManager.Instance.HasGoodVersion())
			{
				return;
			}
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.LOGIN_GUEST);
		}
		#endregion
	}
}
