/*
 * Requests the countdown with no form fields. A zero code goes to OnCallSucceed. Nonzero codes and
 * a 412 resend at once. A failed or offline request reports OnCallFailed with true.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class GetCountdown : NetworkRequest
	{
		public GetCountdown(REST restType, string url, bool needToken = true) : base (restType, url, needToken)
		{

		}

		/// <summary>
		/// Left empty because the request carries no fields.
		/// </summary>
		override protected void Initialize()
		{
			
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
				this.OnCallFailed (this._restType, true);
		}

		override protected void ResponseStatusNoInternet()
		{
			if (this.OnCallFailed != null)
				this.OnCallFailed (this._restType, true);
		}
	}
}
