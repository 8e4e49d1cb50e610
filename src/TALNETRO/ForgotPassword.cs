/*
 * Password reset panel: Submit checks that the email field is non-empty and well-formed, then
 * stores it in _email. If the network is reachable it asks NetworkCommunication to send a reset;
 * otherwise it starts a connection check. UpdateConnection sends the reset for the stored _email
 * when connected, logging into the app first if not yet registered. When not connected it shows a
 * no-internet popup. Back returns to the email login panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class ForgotPassword : Panel
    {
        public Button backButton;
        public Button submitButton;
        public InputField email;

        private string _email;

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

            _panelType = PANEL.FORGOT;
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
            submitButton.onClick.AddListener(ClickSubmit);
        }

        public override void RemoveListeners()
        {
            backButton.onClick.RemoveAllListeners();
            submitButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// _email is set only by a valid Submit click. When not registered, the reset request is
        /// deferred into the completion callback of LoginApp.
        /// </summary>
        protected override void UpdateConnection()
        {
            if (_isConnect)
            {
                if (!NetworkCommunication.Instance.registered)
                {
                    LoginManager.Instance.LoginApp(() => NetworkCommunication.Instance.ResetPasswordWithEmail(_email), false);
                }
                else
                {
                    NetworkCommunication.Instance.ResetPasswordWithEmail(_email);
                }
            }
            else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, null, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
            }
        }

        private void ClickBackButton()
        {
            ForegroundManager.Instance.PlayTouchEffectBackwardSound();
            OpenPanel(PANEL.LOGIN_EMAIL);
        }

        private void ClickSubmit()
        {
            ForegroundManager.Instance.PlayTouchEffectForwardSound();

            // An empty field shows the same invalid-email popup as a badly formed address.
            if (email.text != string.Empty)
            {
                if (ValidateEmail(email.text))
                {
                    _email = email.text;

                    Debug.Log("Succeed");
                    // When the network check fails, no reset is sent from here and CheckConnection
                    // is called instead.
                    if (NetworkListener.Instance.AbleToConnectWithNetwork(false))
                    {
                        NetworkCommunication.Instance.ResetPasswordWithEmail(_email);
                    }
                    else
                    {
                        NetworkCommunication.Instance.CheckConnection();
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
    }
}
