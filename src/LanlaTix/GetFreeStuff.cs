/*
 * Sends the free-stuff ID list from TalnetroFreeStuffManager and returns the reply. A zero code
 * reaches OnCallSucceed and other HTTP 200 codes reach OnCallFailed. A 412 and a failed request
 * both resend at once, and no connection ends the call with OnCallFailed false.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class GetFreeStuff : NetworkRequest
	{
		public GetFreeStuff(REST restType, string url, bool needToken = true) : base (restType, url, needToken)
		{
			
		}

		override protected void Initialize()
		{
			AddField("fsIds", TalnetroFreeStuffManager.Instance.GetIdsStringList());
		}

		override protected void ResponseStatus200()
		{
			if (this._responseCode == 0) {
				if (this.OnCallSucceed != null)
					this.OnCallSucceed(this._restType, this._responseData);
			} else if (this.OnCallFailed != null) {
				this.OnCallFailed (this._restType, false);
			}
		}

		override protected void ResponseStatus412()
		{
			RetryCall ();
		}

		override protected void ResponseStatusFailed()
		{
			RetryCall ();
		}

		override protected void ResponseStatusNoInternet()
		{
			if (this.OnCallFailed != null)
				this.OnCallFailed (this._restType, false);
		}
	}
}
