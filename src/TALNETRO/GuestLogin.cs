/*
 * Lets a visitor continue as a guest. When MiniGameProperties asks to hide the default branding,
 * Awake widens and retitles the BigTime text, hides two logo children and moves GameLogo, skipping
 * any child it cannot find. Clicking login closes the panel, then LoginGuest shows the loader,
 * logs a guest sign-up event and calls Login. UpdateConnection calls Login after a reconnect,
 * first registering the app through LoginManager.LoginApp if needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TALNETRO
{
	public class GuestLogin : Panel
	{
		public Button backButton;
		public Button loginButton;

		void Awake()
		{
			if (MiniGameProperties.Instance.HideBigTimeVisually ()) {
				// Stays 0 when there is no parent RectTransform, which makes the title width 0
				// below.
				float parentWidth = 0f;
				if (transform.parent != null) {
					RectTransform parentRect = transform.parent.GetComponent<RectTransform> ();
					if (parentRect != null) {
						parentWidth = parentRect.rect.width;
					}
				}

				Transform bigTimeTransform = transform.Find ("BigTime");
				if (bigTimeTransform != null) {
					GameObject bigTimeObject = bigTimeTransform.gameObject;
					if (bigTimeObject != null) {
						RectTransform bigTimeRect = bigTimeObject.GetComponent<RectTransform> ();
						if (bigTimeRect != null) {
							// Width is 95% of the parent: a 1080-wide parent gives 1026, with the
							// height unchanged.
							bigTimeRect.sizeDelta = new Vector2 (parentWidth * 0.95f, bigTimeRect.sizeDelta.y);
						}
						Text bigTimeText = bigTimeObject.GetComponent<Text> ();
						if (bigTimeText != null) {
							string specialName = MiniGameProperties.Instance.SpecialiOSName ();
							// Uses the special name when present and a fixed fallback otherwise;
							// both go through SeperateByCapLetter before being upper-cased.
							string gameName = !string.IsNullOrEmpty (specialName) ? Conversion.SeperateByCapLetter (specialName) : Conversion.SeperateByCapLetter ("DaringDescent");
							bigTimeText.text = gameName.ToUpper ();
							// Length is measured after separation; names over 12 characters switch
							// to the bold dynamic font (only if it differs) and turn on best-fit
							// so the text shrinks to its box.
							if (gameName.Length > 12) {
								Font boldFont = FontManager.Instance.GetBoldDynamicFont ();
								if (boldFont != null && bigTimeText.font != boldFont) {
									bigTimeText.font = boldFont;
								}
								bigTimeText.resizeTextForBestFit = true;
							}
						}
					}
				}

				Transform logoTopTransform = transform.Find ("LogoTop");
				if (logoTopTransform != null) {
					GameObject logoTop = logoTopTransform.gameObject;
					if (logoTop != null) {
						Transform bigTimeLogoTransform = logoTop.transform.Find ("BigTimeLogo");
						if (bigTimeLogoTransform != null) {
							GameObject bigTimeLogo = bigTimeLogoTransform.gameObject;
							if (bigTimeLogo != null) {
								bigTimeLogo.SetActive (false);
							}
						}
						Transform textTransform = logoTop.transform.Find ("Text");
						if (textTransform != null) {
							GameObject textObject = textTransform.gameObject;
							if (textObject != null) {
								textObject.SetActive (false);
							}
						}
						Transform gameLogoTransform = logoTop.transform.Find ("GameLogo");
						if (gameLogoTransform != null) {
							GameObject gameLogo = gameLogoTransform.gameObject;
							if (gameLogo != null && gameLogo.GetComponent<RectTransform> () != null) {
								// Sets x to 0 relative to the logo's anchors and keeps its y,
								// filling the space left by the hidden children.
								gameLogo.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, gameLogo.GetComponent<RectTransform> ().anchoredPosition.y);
							}
						}
					}
				}
			}
		}

		void OnEnable() { OnEnabled(); }
		void OnDisable() { OnDisabled(); }

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.LOGIN_GUEST;
			_showGameIcons = false;
			InitiliazeTransition ();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady ();
		}

		public override void AddListeners()
		{
			base.AddListeners ();
			backButton.onClick.AddListener (ClickBackButton);
			loginButton.onClick.AddListener (ClickLogin);
		}
		public override void RemoveListeners()
		{
			backButton.onClick.RemoveAllListeners ();
			loginButton.onClick.RemoveAllListeners ();
		}

		protected override void UpdateConnection()
		{
			// Unlike the email sign-up panel there is no further guard, so each call with
			// _isConnect set starts a guest login.
			if (_isConnect)
			{				
				if (!NetworkCommunication.Instance.registered) {
					LoginManager.Instance.LoginApp (Login, false);
				} else {
					Login ();
				}

			}
		}

		void ClickBackButton()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound (); 
			OpenPanel (PANEL.LOGIN_CHOICE);
		}



		void ClickLogin()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound (); 
			PanelManager.Instance.CloseCurrentPanel (gameObject.GetComponent<Panel> (), LoginGuest);
		}

		void LoginGuest()
		{
			ForegroundManager.Instance.ShowLoader (false, false);
			// This event is logged only on the button path, not when UpdateConnection calls Login
			// directly.
			UnityEngine.Analytics.Analytics.CustomEvent("Sign Up", new Dictionary<string, object> {
					{"User Type", "Guest"}
			});
			Login ();
		}

		void Login()
		{
			LoginManager.Instance.LoginUser (LOGIN_TYPE.GUEST, null, false);
		}
	}
}
