/*
 * Collects a name, email and password to register a guest as an email account. ClickSignUp checks
 * the fields in order and, on success, stores them in private fields and closes the panel with
 * RegisterEmail as callback; SetEmail then packs them into an EmailInfo, marks a first play and
 * asks LoginManager to register. UpdateConnection reuses the stored values after a reconnect,
 * going through LoginApp first when the device is not yet registered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace TALNETRO
{
	public class GuestEmailRegister : Panel
	{
		public Button backButton;
		public Button signupButton;

		public InputField firstName;
		public InputField lastName;
		public InputField email;
		public InputField password1;

		private string _firstName;
		private string _lastName;
		private string _email;
		private string _password;

		void OnEnable() { OnEnabled(); }
		void OnDisable() { OnDisabled(); }

		public override void Init()
		{
			base.Init();
			_panelType = PANEL.GUEST_REGISTER_EMAIL;
			_isShowStripPanel = true;
			_isFadeInPanel = true;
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
			signupButton.onClick.AddListener (ClickSignUp);
		}
		public override void RemoveListeners()
		{
			backButton.onClick.RemoveAllListeners ();
			signupButton.onClick.RemoveAllListeners ();
		}

		protected override void UpdateConnection()
		{
			// _password is set only after every check passes, so a reconnect before a valid
			// sign-up does nothing here.
			if (_isConnect && _password != null)
			{
				PanelManager.Instance.CloseCurrentPanel (gameObject.GetComponent<Panel> (), () => ForegroundManager.Instance.ShowLoader (false, false));

				if (!NetworkCommunication.Instance.registered) {
					LoginManager.Instance.LoginApp (SetEmail, false);
				} else {
					SetEmail ();
				}
			}
		}

		void ClickBackButton()
		{
			ForegroundManager.Instance.PlayTouchEffectBackwardSound (); 
			OpenPanel (PANEL.REGISTER_CHOICE);
		}

		void ClickSignUp()
		{
			ForegroundManager.Instance.PlayTouchEffectForwardSound (); 
			// Checks run in order: all four fields non-empty, then email format, then the password
			// rule; each failure opens an EMAIL_FAIL popup, and the empty-field case reuses the
			// invalid-email message.
			if(firstName.text != string.Empty && lastName.text != string.Empty && email.text != string.Empty && password1.text != string.Empty)
			{
				// Names are stored before the email is checked, so they stay set even when a later
				// check fails.
				_firstName = firstName.text; 
				_lastName = lastName.text;
				if (ValidateEmail (email.text)) 
				{
					_email = email.text;
					if (ValidatePassword (password1.text)) 
					{
						_password = password1.text;
						Debug.Log ("Succeed");
						PanelManager.Instance.CloseCurrentPanel (gameObject.GetComponent<Panel> (), RegisterEmail);
					} else {
						Debug.Log ("Failed password need more than 3 chars");
						// The minimum length is passed both as a number and as a comma-formatted
						// string for the popup to fill in.
						ForegroundManager.Instance.OpenPopupSpecial (POPUP.EMAIL_FAIL, Constants.GetSpecialInfo ("email_password_invalid"), new long[] {
							PASSWORD_MIN_CHAR
						}, new string[] {
							Conversion.AddCommas (PASSWORD_MIN_CHAR)
						});
					}	
				} else {
					Debug.Log ("Failed need correct form of email");
					ForegroundManager.Instance.OpenPopupSpecial (POPUP.EMAIL_FAIL, Constants.GetSpecialInfo ("email_invalid"));
				}
			}
			else
			{
				Debug.Log ("Failed need to put all info");
				ForegroundManager.Instance.OpenPopupSpecial (POPUP.EMAIL_FAIL, Constants.GetSpecialInfo ("email_invalid"));
			}
		}

		void RegisterEmail()
		{
			ForegroundManager.Instance.ShowLoader (false, false);
			SetEmail ();
		}

		void SetEmail()
		{
			EmailInfo info = new EmailInfo ();
			info.name = _firstName;
			info.lastName = _lastName;
			info.email = _email;
			info.password = _password;
			// Set before the register call; GameTitle keeps its loader up while this flag stays
			// true.
			Constants.IS_FIRST_PLAY = true;
			LoginManager.Instance.LoginUser (LOGIN_TYPE.REGISTER_EMAIL, info, true);
		}
	}
}
