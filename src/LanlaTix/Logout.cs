/*
 * Sends the logout request with the current access token. A zero code calls OnCallSucceed, and
 * nonzero codes and a 412 resend at once. Failed or offline requests call OnCallFailed with false.
 * Nothing here clears the stored login.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class Logout : NetworkRequest
	{
		public Logout(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{

		}

		override protected void Initialize()
		{
			// An empty token is recorded and still sent.
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
		}

		override protected void ResponseStatus200()
		{
			if (this._responseCode == 0) {
				if (this.OnCallSucceed != null)
					this.OnCallSucceed (this._restType, this._responseData);
			} else {
				RetryCall ();
			}
		}

		override protected void ResponseStatus412()
		{
			RetryCall ();
		}

		override protected void ResponseStatusFailed()
		{
			if (this.OnCallFailed != null)
				this.OnCallFailed (this._restType, false);
		}

		override protected void ResponseStatusNoInternet()
		{
			if (this.OnCallFailed != null)
				this.OnCallFailed (this._restType, false);
		}
	}
}
