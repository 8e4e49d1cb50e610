using UnityEngine;
using SmartLocalization;

namespace TALNETRO
{
    /// <summary>
    /// Asks once whether the player wants push notifications, reached through Singleton&lt;PushManager&gt;.
    /// On yes the native layer registers the device, and the token it returns is sent to the server.
    /// </summary>
    public class PushManager : MonoBehaviour
    {
        private const string ASKED_KEY = "BigTimePushPermissionAsked";
        private const string PROJECT_NUMBER = "PUSH_PROJECT_NUMBER_PLACEHOLDER";

        /// <summary>
        /// True until the player has answered, unless notifications are already enabled.
        /// </summary>
        public bool NeedToAskPermission
        {
            get { return PlayerPrefs.GetInt(ASKED_KEY, 0) != 1 && !NativeManager.Instance.IsNoticationEnabled(); }
        }

        /// <summary>
        /// Opens the question unless a popup is showing; false when it could not, so the caller asks again later.
        /// </summary>
        public bool ShowPushNotificationPopUp()
        {
            if (ForegroundManager.Instance.isPopupShow)
            {
                return false;
            }

            string content = "Would you like to hear about draws, winners and free tickets?";
            string title = LanguageManager.Instance.GetTextValue("TALNETRO.Header.Info");
            string yesBtn = LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Yes");
            string noBtn = LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.Cancel");

            ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, content, title, yesBtn, noBtn, (obj) =>
            {
                PlayerPrefs.SetInt(ASKED_KEY, 1);
                string token = NativeManager.Instance.InitPushNotificationAndroid(PROJECT_NUMBER);
                if (!string.IsNullOrEmpty(token))
                {
                    PlayerProfile.notificationString = token;
                    NetworkCommunication.Instance.SubmitPushInformation();
                }
            }, (obj) =>
            {
                PlayerPrefs.SetInt(ASKED_KEY, 1);
            }, TextAnchor.UpperCenter);
            return true;
        }
    }
}
