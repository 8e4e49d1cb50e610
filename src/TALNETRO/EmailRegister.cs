/*
 * Email sign-up panel: it checks four input fields, then registers the account through
 * LoginManager with an EmailInfo built from the captured values. A valid Sign Up click closes the
 * panel. Once closing finishes, it logs an analytics event and submits the registration.
 * UpdateConnection can also start the submission when the connection flag is set, logging into the
 * app first if NetworkCommunication is not yet registered. The private fields carry the checked
 * values from the click to SetEmail, so they must be filled before SetEmail runs. Awake only
 * adjusts the header logo layout.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace TALNETRO
{
    public class EmailRegister : Panel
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

        /// <summary>
        /// This runs only when the MiniGameProperties check returns true. Under the LogoTop child
        /// it hides two named children and moves GameLogo to x = 0 while keeping its y, so (-120,
        /// 40) becomes (0, 40). Any missing child is skipped without error.
        /// </summary>
        void Awake()
        {
            if (MiniGameProperties.Instance.HideBigTimeVisually())
            {
                Transform LogoTransform = transform.Find("LogoTop");

                if (LogoTransform != null)
                {
                    GameObject Logo = LogoTransform.gameObject;

                    if (Logo != null)
                    {
                        Transform BigTimeLogoTransform = Logo.transform.Find("BigTimeLogo");
                        if (BigTimeLogoTransform != null)
                        {
                            GameObject BigTimeLogo = BigTimeLogoTransform.gameObject;
                            if (BigTimeLogo != null)
                            {
                                BigTimeLogo.SetActive(false);
                            }
                        }
                        Transform TextTransform = Logo.transform.Find("Text");
                        if (TextTransform != null)
                        {
                            GameObject Text = TextTransform.gameObject;
                            if (Text != null)
                            {
                                Text.SetActive(false);
                            }
                        }
                        Transform GameLogoTransform = Logo.transform.Find("GameLogo");
                        if (GameLogoTransform != null)
                        {
                            GameObject GameLogo = GameLogoTransform.gameObject;
                            if (GameLogo != null && GameLogo.GetComponent<RectTransform>() != null)
                            {
                                GameLogo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, GameLogo.GetComponent<RectTransform>().anchoredPosition.y);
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

        /// <summary>
        /// base.Init runs first; the panel type and the hidden game icons flag are set before
        /// InitiliazeTransition is called.
        /// </summary>
        public override void Init()
        {
            base.Init();

            _panelType = PANEL.REGISTER_EMAIL;
            _showGameIcons = false;

            InitiliazeTransition();
        }

        public override void OnPanelReady()
        {
            base.OnPanelReady();
        }

        public override void AddListeners()
        {
            base.AddListeners();

            backButton.onClick.AddListener(ClickBackButton);
            signupButton.onClick.AddListener(ClickSignUp);
        }

        /// <summary>
        /// RemoveAllListeners clears every runtime listener on both buttons, not only the ones
        /// added in AddListeners.
        /// </summary>
        public override void RemoveListeners()
        {
            backButton.onClick.RemoveAllListeners();
            signupButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// This acts only when connected and a password has been captured, which happens only after
        /// a Sign Up click passes every check. The close callback hides the loader and logs the
        /// sign-up event. Registration does not wait for that callback: it calls SetEmail directly
        /// if already registered, or passes SetEmail as the callback of LoginApp.
        /// </summary>
        protected override void UpdateConnection()
        {
            if (_isConnect && _password != null)
            {
                PanelManager.Instance.CloseCurrentPanel(gameObject.GetComponent<Panel>(), () =>
                {
                    ForegroundManager.Instance.ShowLoader(false, false);
                    Analytics.CustomEvent("Sign Up", new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "User Type", "Email" }
                    });
                });

                if (!NetworkCommunication.Instance.registered)
                {
                    LoginManager.Instance.LoginApp(SetEmail, false);
                }
                else
                {
                    SetEmail();
                }
            }
        }

        private void ClickBackButton()
        {
            ForegroundManager.Instance.PlayTouchEffectBackwardSound();
            OpenPanel(PANEL.LOGIN_CHOICE);
        }

        private void ClickSignUp()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();

            // All four fields must be non-empty. The checks then run in order: capture the names,
            // check the email format, check the password rule. The first failure shows an
            // EMAIL_FAIL popup, and an empty field reuses the invalid-email message.
            if (firstName.text != string.Empty && lastName.text != string.Empty && email.text != string.Empty && password1.text != string.Empty)
            {
                // The names are stored before the email and password checks, so they are updated
                // even when a later check fails.
                _firstName = firstName.text;
                _lastName = lastName.text;

                if (ValidateEmail(email.text))
                {
                    _email = email.text;

                    if (ValidatePassword(password1.text))
                    {
                        _password = password1.text;

                        Debug.Log("Succeed");
                        // RegisterEmail is the close callback, so registration starts only after
                        // the panel finishes closing.
                        PanelManager.Instance.CloseCurrentPanel(gameObject.GetComponent<Panel>(), RegisterEmail);
                    }
                    else
                    {
                        Debug.Log("Failed password need more than 3 chars");
                        // PASSWORD_MIN_CHAR is passed both as a number and as comma-formatted text
                        // to fill the popup message.
                        ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_password_invalid"), new long[] { PASSWORD_MIN_CHAR }, new string[] { Conversion.AddCommas(PASSWORD_MIN_CHAR) }, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
                    }
                }
                else
                {
                    Debug.Log("Failed need correct form of email");
                    ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_invalid"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
                }
            }
            else
            {
                Debug.Log("Failed need to put all info");
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_invalid"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        private void RegisterEmail()
        {
            ForegroundManager.Instance.ShowLoader(false, false);
            Analytics.CustomEvent("Sign Up", new System.Collections.Generic.Dictionary<string, object>
            {
                { "User Type", "Email" }
            });

            SetEmail();
        }

        /// <summary>
        /// This reads the private fields captured by ClickSignUp, so it relies on a successful Sign
        /// Up click having run first.
        /// </summary>
        private void SetEmail()
        {
            EmailInfo email = new EmailInfo();
            email.name = _firstName;
            email.lastName = _lastName;
            email.email = _email;
            email.password = _password;

            // This empties the stored guest ID preference before the register-email login request
            // is made.
            PlayerPrefs.SetString("BigTimeGuestID", string.Empty);
            LoginManager.Instance.LoginUser(LOGIN_TYPE.REGISTER_EMAIL, email, false);
        }
    }
}
