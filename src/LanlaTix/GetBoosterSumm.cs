/*
 * Requests the booster summary for the signed-in user and sends only the access token. A zero code
 * hands the data to OnCallSucceed. A nonzero code or a 412 shows the request-error popup and
 * resends when it is answered. A failed request or no connection ends in OnCallFailed with true,
 * the failed case only after its popup.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class GetBoosterSumm : NetworkRequest
	{


		//============================================================
		//call back reference kept inherited from class for each rest api
		//============================================================

		public GetBoosterSumm(REST restType, string url, bool needToken = true)
			: base(restType, url, needToken)
		{
			//Constructor for original use with boolean param
		}

		override protected void Initialize()
		{
			// An empty token is recorded but still sent.
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
		}

		override protected void ResponseStatus200()
		{
			if (this._responseCode == 0) {
                if (this.OnCallSucceed != null)
                    this.OnCallSucceed(this._restType, this._responseData);
			} else {
				// The retry sits inside the popup callback, so nothing is resent until the popup
				// returns.
				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetInfo("err_request"), null, null, (string type) => {
				    this.RetryCall();
				}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
			}
		}

		override protected void ResponseStatus412()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetInfo("err_request"), null, null, (string type) => {
				this.RetryCall();
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}

		/// <summary>
		/// No retry for a failed request; the popup only leads to OnCallFailed.
		/// </summary>
		override protected void ResponseStatusFailed()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetInfo("err_request"), null, null, (string type) => {
				if (this.OnCallFailed != null)
					this.OnCallFailed (this._restType, true);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}

		override protected void ResponseStatusNoInternet()
		{
            if (this.OnCallFailed != null)
                this.OnCallFailed(this._restType, true);
		}
	}
}
