/*
 * Runs the account panel: it shows the player's Facebook profile picture or a default image, wires
 * the menu buttons to panels and popups, and sizes the scrolling button list to fit the buttons
 * left visible. OnPanelReady and UpdateConnection both call LoadFbImage, which starts the
 * WaitForLoading download; the downloaded sprite is kept in _sprite, so later enables only toggle
 * visibility. The contest rules are fetched with WaitForHtml and cached in PlayerPrefs, and that
 * cache is the fallback when a fetch fails. Logout clears the cached sprite and link so the next
 * login downloads a fresh picture.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using System;

namespace TALNETRO
{

	public class Account : Panel 
	{
		/// <summary>
		/// Number of slots the content height is planned for, before hidden buttons are subtracted
		/// in UpdateButtons.
		/// </summary>
		private const float MAX_BUTTON	= 10f;
		/// <summary>
		/// Height given to each button slot in UpdateButtons.
		/// </summary>
		private const float BUTTON_SIZE	= 164f;

		public GameObject 			imageDefault;
		public GameObject 			loading;
		public Image 				userImage;
		public Button 				talnetroAnimationButton;
		public Button 				registerButton;
		public Button 				learnMoreButton;
		public Button 				settingButton;
		public Button 				inviteButton;
		public Button 				inviteStatusButton;
		public Button 				enterButton;
		public Button 				loveButton;
		public Button 				ruleButton;
		public Button 				languageButton;
		public Button 				logoutButton;
		public Button 				backButton;
		public RectTransform 		content;
		public ScrollRect			scorllRect;
		public Color				first			= Color.white;
		public Color				second			= Color.white;

		private VerticalLayoutGroup	_layoutGroup;
		/// <summary>
		/// Graph picture URL built once per login from PlayerProfile.FbId and cleared on logout.
		/// </summary>
		private string 				_link;
		/// <summary>
		/// Downloaded profile sprite. While it is non-null, OnEnable shows the picture and skips
		/// UpdateButtons, and LoadFbImage does not download again.
		/// </summary>
		private Sprite 				_sprite;
		/// <summary>
		/// Filled in Init. UpdateButtons tints it, so Init must run before the enter button can be
		/// shown.
		/// </summary>
		private Image				_enterBtnImage;

		private void OnEnable()
		{
			OnEnabled();

			if(_layoutGroup == null)
			{
				_layoutGroup		= content.GetComponent<VerticalLayoutGroup>();
			}

			// UpdateButtons runs only on this branch, before any picture has been downloaded.
			if(_sprite == null)
			{
				// A saved Facebook-user flag with no live session falls back to the default image.
				if(!FB.IsLoggedIn && PlayerPrefs.GetInt("BigTimeFacebookUser") == 1)
				{
					Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
					ShowDefault();
				}
				else
				{
					Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
				}

				UpdateButtons();
			}
			else
			{
				ShowFBImage();
			}

			// Refreshes the love button's localized label on every enable.
			if(loveButton != null && loveButton.GetComponentInChildren<LocalizedTextUI>() != null)
			{
				loveButton.GetComponentInChildren<LocalizedTextUI>().UpdateKey("TALNETRO.Main.ACCOUNT.LoveThisGame");
			}
		}

		private void OnDisable()
		{
			OnDisabled();
		}

		private void ShowFBImage()
		{
			loading.SetActive(false);
			userImage.transform.parent.gameObject.SetActive(true);
			imageDefault.SetActive(false);
		}

		private void ShowDefault()
		{
			loading.SetActive(false);
			imageDefault.SetActive(true);
			userImage.transform.parent.gameObject.SetActive(false);
		}

		private void LoadFbImage()
		{
			// Downloads only when there is no sprite yet, a Facebook session is active and the
			// player is flagged as a Facebook user.
			if(_sprite == null && FB.IsLoggedIn && PlayerPrefs.GetInt("BigTimeFacebookUser") == 1) 
			{
				if(_link == null) 
				{
					_link	= "https://graph.facebook.com/" + PlayerProfile.FbId + "/picture?type=large";
				}

				// The default image and the spinner stay visible until WaitForLoading calls
				// ShowFBImage or ShowDefault.
				imageDefault.SetActive(true);
				loading.SetActive(true);
				StartCoroutine(WaitForLoading(_link));
			}
		}

		public override void Init()
		{
			base.Init();

			_panelType				= PANEL.ACCOUNT;
			_isShowStripPanel		= true;
			_isFadeInPanel			= true;

			if(_enterBtnImage == null)
			{
				_enterBtnImage		= enterButton.GetComponent<Image>();
			}

			_isSlideInPanel			= true;

			InitiliazeTransition();
		}

		public override void OnPanelReady()
		{
			base.OnPanelReady();
			LoadFbImage();
		}

		public override void AddListeners()
		{
			base.AddListeners();

			if(Constants.IS_DRAGON)
			{
				// The animation button is wired only in the dragon mode, which matches the way
				// UpdateButtons shows it.
				talnetroAnimationButton.onClick.AddListener(OnRunTalnetro);
			}

			registerButton.onClick.AddListener(OnClickRegister);
			learnMoreButton.onClick.AddListener(OnClickLearnMore);
			settingButton.onClick.AddListener(OnClickSetting);
			inviteButton.onClick.AddListener(OnClickInvite);
			enterButton.onClick.AddListener(OnClickEnter);
			loveButton.onClick.AddListener(OnClickLove);
			ruleButton.onClick.AddListener(OnClickRule);
			languageButton.onClick.AddListener(OnClickLanguage);
			logoutButton.onClick.AddListener(OnClickLogout);
			backButton.onClick.AddListener(ClickBack);
		}

		public override void RemoveListeners()
		{
			// RemoveAllListeners clears every handler, so a later AddListeners does not stack
			// duplicate callbacks.
			if(Constants.IS_DRAGON)
			{
				talnetroAnimationButton.onClick.RemoveAllListeners();
			}

			registerButton.onClick.RemoveAllListeners();
			learnMoreButton.onClick.RemoveAllListeners();
			settingButton.onClick.RemoveAllListeners();
			inviteButton.onClick.RemoveAllListeners();
			enterButton.onClick.RemoveAllListeners();
			loveButton.onClick.RemoveAllListeners();
			ruleButton.onClick.RemoveAllListeners();
			languageButton.onClick.RemoveAllListeners();
			logoutButton.onClick.RemoveAllListeners();
			backButton.onClick.RemoveAllListeners();
		}

		protected override void UpdateConnection()
		{
			// On reconnect, retries the picture download. LoadFbImage's own checks stop a second
			// download once a sprite exists.
			if(_isConnect) 
			{
				LoadFbImage();
			}
		}

		private void OnRunTalnetro()
		{
			if(Constants.IS_DRAGON)
			{
				Constants.IS_CLICK_DRAGON		= true;
				ForegroundManager.Instance.stripPanel.SetDragonsDrawTicket();
			}
		}

		private void OnClickRegister()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.REGISTER_CHOICE);
		}

		private void OnClickLearnMore()
		{
			ForegroundManager.Instance.OpenStaticPopup(POPUP.NEW_TUTORIAL);
		}

		private void OnClickSetting()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.SETTINGS);
		}

		private void OnClickInvite()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.INVITE_FRIENDS);
		}

		private void OnClickStatus()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.INVITE_STATUS);
		}

		private void OnClickEnter()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			// Wraps the comma-formatted ticket amount in color tags so the popup can insert it as
			// highlighted text.
			string[] values = new string[] 
			{ "<color=#ffcc00>", 
			  Conversion.AddCommas(Constants.INVITE_TICKET_AMOUNT), 
			  "</color>"};

			ForegroundManager.Instance.OpenPopupSpecial(POPUP.REF_WELCOME, Constants.GetSpecialInfo("ref_welcome"), 
				new long[]{ Constants.INVITE_TICKET_AMOUNT }, values, delegate(string referralCode)
				{
					// An empty code opens the blank-code dialog. Any other code is lowercased
					// before it is sent.
					if(string.IsNullOrEmpty(referralCode))
					{
						ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("ref_blank_code"));
					}
					else
					{
						NetworkCommunication.Instance.EnterReferralCode(referralCode.ToLower(), string.Empty);
					}
				});
		}

		private void OnClickLove()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			NativeManager.Instance.AlertMessage("Love Big Time?", "Give us a great review in the app store!", 0);
		}

		private void OnClickRule()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			// The loader stays up until each branch of WaitForHtml hides it.
			ForegroundManager.Instance.ShowLoader(true, false);
			string url				= "https://www.contest-site.example/rules-plain";

			StartCoroutine(WaitForHtml(url));
		}

		private void OnClickLanguage()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			OpenPanel(PANEL.LANGUAGE);
		}

		private string FormatRules(string rules)
		{
			if(!MiniGameProperties.Instance.FormatContestRules())
			{
				return rules;
			}

			return rules;
		}

		IEnumerator WaitForHtml(string url)
		{
			WWW www				= new WWW(url);

			yield return www;

			// If the request fails, the last cached rules are shown. When nothing is cached, the
			// connection is checked and the no-internet popup opens.
			if(!string.IsNullOrEmpty(www.error))
			{
				string header		= PlayerPrefs.GetString("BigTimeContestHeader", string.Empty);
				string body			= PlayerPrefs.GetString("BigTimeContestBody", string.Empty);
				body				= FormatRules(body);
				ForegroundManager.Instance.HideLoader();

				if(header != string.Empty && body != string.Empty)
				{
					ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, body, header);
				}
				else
				{
					NetworkCommunication.Instance.CheckConnection();
					ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"));
				}
			}
			else if(www.text != null)
			{
				// A successful fetch is parsed and cached under the same keys the failure branches
				// read.
				string response		= www.text.Trim();
				ConvertHTMLToString convert = new ConvertHTMLToString(response);

				PlayerPrefs.SetString("BigTimeContestHeader", convert.header);
				PlayerPrefs.SetString("BigTimeContestBody", convert.body);
				string formattedBody = FormatRules(convert.body);

				ForegroundManager.Instance.HideLoader();
				ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, formattedBody, convert.header);
			}
			else
			{
				// Response text is null without an error. Cached rules are shown if present, and
				// otherwise only the loader is hidden.
				string header		= PlayerPrefs.GetString("BigTimeContestHeader", string.Empty);
				string body			= PlayerPrefs.GetString("BigTimeContestBody", string.Empty);
				body				= FormatRules(body);

				ForegroundManager.Instance.HideLoader();

				if(header != string.Empty && body != string.Empty)
				{
					ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, body, header);
				}
			}

			www.Dispose();
		}

		private void OnClickLogout()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			// Listeners are removed before the logout calls, and the cached picture state is reset
			// so the next account shows its own picture.
			RemoveListeners();
			NetworkCommunication.Instance.LogoutUser();
			NetworkCommunication.Instance.ForceLogout(PANEL.LOGIN_CHOICE);
			_sprite = null;
			_link = null;
		}

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound();

			// && binds tighter than ||, so each side pairs the platform flag with its own scene
			// source. A scene other than MAIN or GAME does nothing.
			if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN ||
				!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN)
			{
				OpenPanel(PANEL.GAME_SELECTION);
			}
			else if (ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.GAME ||
				!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.GAME)
			{
				OpenPanel(PANEL.PAUSE);
			}
		}

		public void UpdateButtons()
		{
			if(_layoutGroup == null) 
			{
				_layoutGroup		= content.GetComponent<VerticalLayoutGroup>();
			}

			// Counts the slots left empty so the scroll content shrinks by one slot per hidden
			// button.
			float contentHeight;
			int numButtonNotDisplayed		= 0;
			bool isGuest					= false;

			//Register
			if(LoginManager.Instance.loginType == LOGIN_TYPE.GUEST) 
			{
				isGuest						= true;
				registerButton.gameObject.SetActive(true);
			}
			else
			{
				registerButton.gameObject.SetActive(false);
				numButtonNotDisplayed++;
			}

			// The stored value defaults to an encrypted 0, so a missing key decrypts to "not
			// entered".
			string encoded					= PlayerPrefs.GetString("urccstr", Encryption.Encrypt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", 0));
			bool enterReferralCode			= Encryption.DecryptInt("ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER", encoded) == 1;

			//Enter
			if(Constants.IS_REF_DEVICE_USED 
				|| PlayerProfile.refUsed 
				|| PlayerPrefs.GetInt("BigTimeGuestUser", 0) == 1 
				|| PlayerPrefs.GetInt("urcc", 0) == 1
				|| enterReferralCode)
			{
				enterButton.gameObject.SetActive(false);
				numButtonNotDisplayed++;
			}
			else 
			{
				enterButton.gameObject.SetActive(true);

				// Guests get the first color and registered players get the second.
				if(isGuest) 
				{
					_enterBtnImage.color	= first;
				}
				else 
				{
					_enterBtnImage.color	= second;
				}
			}

			if(Constants.IS_DRAGON)
			{
				talnetroAnimationButton.gameObject.SetActive(true);
			}
			else
			{
				talnetroAnimationButton.gameObject.SetActive(false);
				numButtonNotDisplayed++;
			}

			// The invite button adds to the hidden count only when invites are disabled. This
			// branch does not activate it otherwise.
			if(MiniGameProperties.Instance.InviteFriendsDisabled())
			{
				inviteButton.gameObject.SetActive(false);
				numButtonNotDisplayed++;
			}

			// Slot height plus layout spacing, times the visible slots. Example: 2 hidden buttons
			// and a spacing of 20 give (10 − 2) × (164 + 20) = 1472.
			contentHeight							= (MAX_BUTTON - numButtonNotDisplayed) * BUTTON_SIZE + (MAX_BUTTON - numButtonNotDisplayed) * _layoutGroup.spacing;
			content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);
			// Resets the scroll to the top of the list after the resize.
			scorllRect.normalizedPosition	= Vector2.one;
		}

		IEnumerator WaitForLoading (string url) 
		{
			WWW www						= new WWW(url);
			yield return www;

			// The texture is read only when there is no error.
			Texture2D texture			= string.IsNullOrEmpty(www.error) ? www.texture : null;

			if(!string.IsNullOrEmpty(www.error))
			{
				ShowDefault();
			}
			else if (texture != null) 
			{
				_sprite					= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);

				float width				= texture.width;
				float height			= texture.height;
				float scale;

				// Scales so the shorter side fills the image box. Example: a 200×400 texture with
				// a sizeDelta.x of 100 gives scale 0.5, so the image is 100×200.
				if(width < height)
				{
					scale				= userImage.rectTransform.sizeDelta.x/width;
				}
				else
				{
					scale				= userImage.rectTransform.sizeDelta.y/height;
				}

				width					*= scale;
				height					*= scale;

				userImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
				userImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
				userImage.sprite		= _sprite;

				ShowFBImage();
			}
			else
			{
				ShowDefault();
			}

			www.Dispose();
		}
	}
}
