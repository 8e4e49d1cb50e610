/*
 * Creates an email account by sending name, last name, platform, an optional guest ID and an MD5
 * hash of the password. Success forwards the response text. Reply code 1 shows a duplicate-email
 * message, and other replies and transport failures show the email failure popup. Each of these
 * failing paths deletes the stored user ID and access token entries through NetworkID.DeleteID
 * before reporting failure.
 */
using System;
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class RegisterEmail : NetworkRequest
    {
        private string _name;
        private string _lastName;
        private string _password;
        private string _guestId;

        public RegisterEmail(REST restType, string url, string name, string lastName, string password, string guestId, bool needToken = true) : base(restType, url, needToken)
        {
            _name = name;
            _lastName = lastName;
            _password = password;
            _guestId = guestId;
        }

        protected override void Initialize()
        {
            AddField("name", _name);
            AddField("lastName", _lastName);
            AddField("platform", Constants.PLATFORM);
            // Null and empty guest IDs both leave the gid field out.
            if (_guestId != null && _guestId != string.Empty)
            {
                AddField("gid", _guestId);
            }
            AddField("al", "1");
            // The password goes out only as the lowercased MD5 hash string.
            AddField("pass", MD5Core.GetHashString(_password).ToLower());
        }

        protected override void ResponseStatus200()
        {
            if (_responseCode == 0)
            {
                if (OnCallSucceed != null)
                {
                    OnCallSucceed(_restType, _responseData);
                }
            }
            else if (_responseCode == 1)
            {
                ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_email_duplicate"), null, null, (type) =>
                {
                    //Something Wrong
                    NetworkID.DeleteID("SelleLinUserID");
                    NetworkID.DeleteID("SelleLinUserAccessToken");

                    if (OnCallFailed != null)
                    {
                        OnCallFailed(_restType, false);
                    }
                }, null);
            }
            else
            {
                ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_failed"), null, null, (data) =>
                {
                    //Something Wrong
                    NetworkID.DeleteID("SelleLinUserID");
                    NetworkID.DeleteID("SelleLinUserAccessToken");

                    if (OnCallFailed != null)
                    {
                        OnCallFailed(_restType, false);
                    }
                }, null);
            }
        }

        /// <summary>
        /// A 412 reply is handed to LoginEmailFailed rather than handled by the dialogs in this
        /// class.
        /// </summary>
        protected override void ResponseStatus412()
        {
            LoginEmailFailed();
        }

        protected override void ResponseStatusFailed()
        {
            ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_failed"), null, null, (data) =>
            {
                //Something Wrong
                NetworkID.DeleteID("SelleLinUserID");
                NetworkID.DeleteID("SelleLinUserAccessToken");

                if (OnCallFailed != null)
                {
                    OnCallFailed(_restType, false);
                }
            }, null);
        }

        /// <summary>
        /// Here the entries are deleted at once, with no dialog, before the base no-internet
        /// handling runs.
        /// </summary>
        protected override void ResponseStatusNoInternet()
        {
            //Something Wrong
            NetworkID.DeleteID("SelleLinUserID");
            NetworkID.DeleteID("SelleLinUserAccessToken");

            base.ResponseStatusNoInternet();
        }
    }
}
