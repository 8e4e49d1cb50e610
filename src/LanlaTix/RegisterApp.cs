/*
 * Registers the app with the server without a user token, sending a secret and the platform type.
 * On success it stores the returned app ID and token in NetworkID. Failures show an error dialog
 * whose close callback may reopen the login-choice panel before calling OnCallFailed. A lost
 * connection during the loading scene restarts everything instead of using the base no-internet
 * handling.
 */
using UnityEngine;
using TALNETRO;
using Newtonsoft.Json;

namespace LanlaTix
{
    public class RegisterApp : NetworkRequest
    {
        public RegisterApp(REST restType, string url, bool needToken = false) : base(restType, url, needToken)
        {

        }

        protected override void Initialize()
        {
            AddField("secret", GetSecret());
            AddField("type", Constants.PLATFORM);
        }

        protected override void ResponseStatus200()
        {
            Debug.Log("LoginAppSucceed");
            if (_responseCode == 0)
            {
                // The IDs are stored before OnCallSucceed runs, so success handlers can already
                // use the app token.
                AppRegistration res = JsonConvert.DeserializeObject<AppRegistration>(_responseData);
                NetworkID.AppID = res.appId;
                NetworkID.AppToken = res.token;
                if (OnCallSucceed != null)
                {
                    OnCallSucceed(_restType, _responseData);
                }
            }
            else
            {
                FailedLoginApp(dialogKey: "err_request");
            }
        }

        protected override void ResponseStatus412()
        {
            FailedLoginApp(dialogKey: "err_request");
        }

        protected override void ResponseStatusFailed()
        {
            // Transport failures use a different dialog text from rejected replies.
            FailedLoginApp(dialogKey: "err_problem");
        }

        protected override void ResponseStatusNoInternet()
        {
            //No Internet
            if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.LOADING) ||
              (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.LOADING))
            {
                NetworkCommunication.Instance.DestroyAllObjectsAndReStart(false);
            }
            else
            {
                base.ResponseStatusNoInternet();
            }
        }

        /// <summary>
        /// Closing the dialog reopens login choice only in the main scene, and only when the last
        /// panel was login choice or the current one is loading; failure is reported either way.
        /// </summary>
        private void FailedLoginApp(string dialogKey)
        {
            ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetInfo(dialogKey), null, null, (type) =>
            {
                if ((ExclusiveConstants.SINGLE_GAME_PLATFORM && PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
                    || (!ExclusiveConstants.SINGLE_GAME_PLATFORM && SceneManager.Instance.currentScene == SCENE.MAIN))
                {
                    if (PanelManager.Instance.lastType == PANEL.LOGIN_CHOICE || PanelManager.Instance.type == PANEL.LOADING)
                    {
                        PanelManager.Instance.OpenPanel(PANEL.LOGIN_CHOICE);
                    }
                }
                if (OnCallFailed != null)
                {
                    OnCallFailed(_restType, false);
                }
            }, null);
        }
    }
}
