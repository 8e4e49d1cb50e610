/*
 * Handles the email login request: the password is sent as its lowercase MD5 hex with secure set
 * to 1. A zero code goes to OnCallSucceed. A nonzero code or a failed request shows the email
 * failure popup, whose callback deletes the stored user ID and access token and reports
 * OnCallFailed with false. With no connection the stored login is deleted before the base
 * handling, and a 412 goes to LoginEmailFailed.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public partial class LoginEmail : NetworkRequest
	{

		/// <summary>
		/// Plain password, kept only so that Initialize can hash it.
		/// </summary>
		private string _password;
		//============================================================
		//call back reference kept inherited from class for each rest api
		//============================================================

		public LoginEmail(REST restType, string url, string password, bool needToken = true)
			: base(restType, url, needToken)
		{
			//Constructor for original use with boolean param
			this._password = password;
		}

		override protected void Initialize()
		{
			// Only the hash is added; the plain password never becomes a field.
			AddField("password", MD5Core.GetHashString(this._password).ToLower());
			AddField("secure", "1");
		}

		override protected void ResponseStatus200()
		{
			if (this._responseCode == 0) {
				if (this.OnCallSucceed != null)
					this.OnCallSucceed (this._restType, this._responseData);
			} else {
				ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_failed"), null, null, (string data) => {
					NetworkID.DeleteID("SelleLinUserID");
					NetworkID.DeleteID("SelleLinUserAccessToken");
					if (this.OnCallFailed != null)
						this.OnCallFailed(this._restType, false);
				}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
			}
		}

		override protected void ResponseStatus412()
		{
			LoginEmailFailed ();
		}

		override protected void ResponseStatusFailed()
		{
			ForegroundManager.Instance.OpenPopupSpecial(POPUP.EMAIL_FAIL, Constants.GetSpecialInfo("email_failed"), null, null, (string data) => {
				NetworkID.DeleteID("SelleLinUserID");
				NetworkID.DeleteID("SelleLinUserAccessToken");
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}

		override protected void ResponseStatusNoInternet()
		{
			// The login is cleared first, so the base handler runs with no stored user ID or
			// token.
			NetworkID.DeleteID("SelleLinUserID");
			NetworkID.DeleteID("SelleLinUserAccessToken");
			base.ResponseStatusNoInternet ();
		}
	}
}
