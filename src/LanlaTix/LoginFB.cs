/*
 * Trades the current Facebook access token for a session, optionally with a guest ID. Each outcome
 * is logged as a Facebook User Login Status analytics event, with Status set to Success, Failed or
 * No Internet. Failure paths delete the stored user ID and access token. Code 1 under a 412
 * instead hands token expiry to FacebookManager, with no popup and no OnCallFailed.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using TALNETRO;
using UnityEngine.Analytics;

namespace LanlaTix
{
    public class LoginFB : NetworkRequest
    {
		private string _guestId;

		//============================================================
		//call back reference kept inherited from class for each rest api
		//============================================================

		public LoginFB(REST restType, string url, string guestId, bool needToken = true)
            : base(restType, url, needToken)
        {
            //Constructor for original use with boolean param
            this._guestId = guestId;
        }

        override protected void Initialize()
        {
            AddField("platform", Constants.PLATFORM);
            // Reads AccessToken.CurrentAccessToken directly, so a Facebook login must already hold
            // a current token before this request builds its fields.
            AddField("fbUserAccessToken", AccessToken.CurrentAccessToken.TokenString);

			// gid is added only for a non-null, non-empty guest ID; otherwise the field is left
			// out.
			if (this._guestId != null && this._guestId != string.Empty) {
				AddField ("gid", this._guestId);
			}
        }

        override protected void ResponseStatus200()
        {
			if (this._responseCode == 0) {
				Analytics.CustomEvent ("Facebook User Login Status", new Dictionary<string, object> {
					{ "Status", "Success"}
				});

				if (this.OnCallSucceed != null)
					this.OnCallSucceed (this._restType, this._responseData);
			} else {
				FBFailed ();
			}
        }

			override protected void ResponseStatus412()
			{
				// Code 1 clears the stored login and calls FBTokenExpiration with false; every
				// other 412 code takes the shared failure path.
				if (this._responseCode == 1) {
	            //invalid token
	            NetworkID.DeleteID("SelleLinUserID");
					NetworkID.DeleteID("SelleLinUserAccessToken");
					FacebookManager.Instance.FBTokenExpiration (false);
				} else {
					FBFailed ();
				}
			}

			override protected void ResponseStatusFailed()
			{
				FBFailed ();
			}

    override protected void ResponseStatusNoInternet()
        {
        // The login is cleared before the base handler runs, and the analytics event is logged
        // after it.
        NetworkID.DeleteID("SelleLinUserID");
        NetworkID.DeleteID("SelleLinUserAccessToken");
            base.ResponseStatusNoInternet();
			Analytics.CustomEvent("Facebook User Login Status", new Dictionary<string, object>
			{
				{"Status", "No Internet" }
			});
		}

		/// <summary>
		/// The Failed event is logged before the popup; the stored login is deleted only once the
		/// popup callback runs.
		/// </summary>
		private void FBFailed ()
		{
			Analytics.CustomEvent ("Facebook User Login Status", new Dictionary<string, object>
				{
					{ "Status", "Failed"}
				});
			ForegroundManager.Instance.OpenPopupSpecial(POPUP.FB_FAILED, Constants.GetSpecialInfo("facebook_failed"), null, null, (string data) => {
				NetworkID.DeleteID("SelleLinUserID");
				NetworkID.DeleteID("SelleLinUserAccessToken");
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}
    }
}
