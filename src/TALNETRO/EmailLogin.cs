/*
 * The email login panel (PANEL.LOGIN_EMAIL, prefab Prefab/UIPanel/EmailLogin_MiniGame). It checks
 * the email and password as EmailRegister does and logs in through LoginManager; it also leads to
 * the forgot-password panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    /// <summary>
    /// Panel for logging in with email and password. The typed values are copied into fields only
    /// after they pass the checks. The login then runs once the panel has closed, or again from
    /// UpdateConnection when the connection returns.
    /// </summary>
    public class EmailLogin : Panel
    {
        public Button backButton;
        public Button loginButton;
        public Button forgotButton;
        public InputField email;
        public InputField password;

        /// <summary>
        /// These stay null until a ClickLogin passes the checks. A non-empty _email is also what
        /// lets UpdateConnection retry the login.
        /// </summary>
        private string _email;
        private string _password;

        private void OnEnable()
        {
            OnEnabled();
        }

        private void OnDisable()
        {
            OnDisabled();
        }

        public override void Init()
        {
            base.Init();

            _panelType = PANEL.LOGIN_EMAIL;
            _showGameIcons = false;

            InitiliazeTransition();
        }

        public override void AddListeners()
        {
            base.AddListeners();

            backButton.onClick.AddListener(ClickBackButton);
            loginButton.onClick.AddListener(ClickLogin);
            forgotButton.onClick.AddListener(ClickForgotButton);
        }

        public override void RemoveListeners()
        {
            backButton.onClick.RemoveAllListeners();
            loginButton.onClick.RemoveAllListeners();
            forgotButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Once connected, and only if an email was accepted, the login is retried. An unregistered
        /// app first runs LoginApp with Login as its callback; otherwise Login is called directly.
        /// </summary>
        protected override void UpdateConnection()
        {
            if (_isConnect && !string.IsNullOrEmpty(_email))
            {
                if (!NetworkCommunication.Instance.registered)
                {
                    LoginManager.Instance.LoginApp(Login, false);
                }
                else
                {
                    Login();
                }
            }
        }

        private void ClickBackButton()
        {
            ForegroundManager.Instance.PlayTouchEffectBackwardSound();
            OpenPanel(PANEL.LOGIN_CHOICE);
        }

        private void ClickForgotButton()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();
            OpenPanel(PANEL.FORGOT);
        }

        private void ClickLogin()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();

            // Checks run in order: an empty field or an invalid email shows email_invalid, and the
            // password check runs only after that passes.
            if (email.text == string.Empty || password.text == string.Empty || !ValidateEmail(email.text))
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_invalid"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
            else if (!ValidatePassword(password.text))
            {
                // PASSWORD_MIN_CHAR is passed both as a number and as comma-formatted text for the
                // popup.
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_password_invalid"), new long[] { PASSWORD_MIN_CHAR }, new string[] { Conversion.AddCommas(PASSWORD_MIN_CHAR) }, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
            else
            {
                _email = email.text;
                _password = password.text;
                // The login starts from the close callback, so it runs only after this panel has
                // closed.
                PanelManager.Instance.CloseCurrentPanel(this, LoginEmail);
            }
        }

        private void LoginEmail()
        {
            ForegroundManager.Instance.ShowLoader(false, false);
            Login();
        }

        private void Login()
        {
            // The request is built from the stored fields, not the input fields, so a retry from
            // UpdateConnection sends the values that passed the checks.
            EmailInfo info = new EmailInfo();
            info.email = _email;
            info.password = _password;

            LoginManager.Instance.LoginUser(LOGIN_TYPE.EMAIL, info, false);
        }
    }
}
