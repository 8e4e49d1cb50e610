/*
 * Panel that offers Facebook login, email registration or a return to the account panel. Init sets
 * its panel type and display flags, AddListeners and RemoveListeners wire the three buttons, and
 * the enable and disable hooks forward to the base Panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
	public class RegisterChoice : Panel 
	{
		public Button loginFacebookButton;
		public Button registerEmailButton;
		public Button backButton;

		private static System.Action xx;

		// AWAKE AND ONENABLE
		private void OnEnable()
		{
			this.OnEnabled();
		}

		// ONDISABLE
		private void OnDisable()
		{
			this.OnDisabled();
		}

		// Init
		public override void Init ()
		{
			base.Init();

			this._panelType = PANEL.REGISTER_CHOICE;
			this._showGameIcons = false;
			this._isShowStripPanel = true;
			this._isFadeInPanel = true;

			this.InitiliazeTransition();
		} // Init 

		public override void OnPanelReady()
		{
			base.OnPanelReady();
		}

		// ADD LISTENERS
		public override void AddListeners ()
		{
			base.AddListeners();
			this.loginFacebookButton.onClick.AddListener(ClickLoginToFacebook);
			this.registerEmailButton.onClick.AddListener(ClickRegisterEmail);
			this.backButton.onClick.AddListener(ClickBack);
		} // Add Listeners

		// REMOVE LISTENERS
		public override void RemoveListeners ()
		{
			this.loginFacebookButton.onClick.RemoveAllListeners();
			this.registerEmailButton.onClick.RemoveAllListeners();
			this.backButton.onClick.RemoveAllListeners();
		} // Remove Listeners

		protected override void UpdateConnection()
		{
			// On connection, an unregistered device first runs LoginApp and starts the Facebook
			// user login only in its callback; a registered one logs in directly.
			if(this._isConnect == true)
			{
				if(NetworkCommunication.Instance.registered == false)
				{
					LoginManager.Instance.LoginApp(delegate{LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK);}
					, false);
				}
				else
				{
					LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK);
				}
			}
		}

		private void ClickLoginToFacebook()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			// Cleanup runs before closing. The Facebook login is passed as the continuation, so it
			// starts only after CloseCurrentPanel is done with this panel.
			this.Cleanup();
			PanelManager.Instance.CloseCurrentPanel(this.gameObject.GetComponent<Panel>(), LoginToFacebook);
		}

		private void LoginToFacebook()
		{
			// The loader is shown before the login call starts.
			ForegroundManager.Instance.ShowLoader();
			LoginManager.Instance.LoginUser(LOGIN_TYPE.FACEBOOK, null, true);
		}

		private void ClickRegisterEmail()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			this.OpenPanel(PANEL.GUEST_REGISTER_EMAIL);
		}

		private void ClickBack()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound();
			this.OpenPanel(PANEL.ACCOUNT);
		}
	}
} // End namespace
