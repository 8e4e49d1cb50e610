/*
 * Logs in as a guest using the device's unique identifier and the platform name. A zero code goes
 * to OnCallSucceed. A nonzero code, a 412 or a failed request shows the request-error popup and
 * then reports OnCallFailed with false. No connection is left to the base handling. Unlike the
 * email and Facebook logins, these failures do not delete the stored user ID or token.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
    public class LoginGuest : NetworkRequest
    {

		//============================================================
		//call back reference kept inherited from class for each rest api
		//============================================================

        public LoginGuest(REST restType, string url, bool needToken = true)
            : base(restType, url, needToken)
        {
            //Constructor for original use with boolean param
        }

        override protected void Initialize()
        {
			// The device identifier comes from NetworkCommunication, so the same device sends the
			// same deviceId.
			AddField ("deviceId", NetworkCommunication.Instance.GetUniqueIdentifier());
            AddField("platform", Constants.PLATFORM);
        }

        override protected void ResponseStatus200()
        {
            if (this._responseCode == 0)
            {
				if (this.OnCallSucceed != null)
					this.OnCallSucceed(this._restType, this._responseData);
            }
            else // error
            {
				LoginGuestFailed ();
            }
        }

        override protected void ResponseStatus412()
        {
			LoginGuestFailed ();
        }

        override protected void ResponseStatusFailed()
        {
			LoginGuestFailed ();
        }

        override protected void ResponseStatusNoInternet()
        {
			base.ResponseStatusNoInternet ();
        }

		/// <summary>
		/// OnCallFailed runs only from the popup callback.
		/// </summary>
		private void LoginGuestFailed()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, (string data) => {
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}
    }
}
