/*
 * Claims the daily bonus with the user's access token; errors share one popup that reports
 * OnCallFailed with false.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class GetDailyBonus : NetworkRequest
	{
		public GetDailyBonus(REST restType, string url, bool needToken = true) : base (restType, url, needToken)
		{

		}

		override protected void Initialize()
		{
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
				FailedRequest ();
			}
		}

		override protected void ResponseStatus412()
		{
			// Code 2 under a 412 is treated as success: OnCallSucceed gets the literal DAILY_USED
			// in place of response data, so callers must check for that string.
			if (this._responseCode == 2) {
                if (this.OnCallSucceed != null)
                    this.OnCallSucceed(this._restType, "DAILY_USED");
			} else {
				FailedRequest ();
			}
		}

		override protected void ResponseStatusFailed()
		{
			FailedRequest ();
		}

		override protected void ResponseStatusNoInternet()
		{
			base.ResponseStatusNoInternet ();
		}

		/// <summary>
		/// Shared path for nonzero HTTP 200 codes, other 412 codes and failed requests;
		/// OnCallFailed waits for the popup callback.
		/// </summary>
		private void FailedRequest()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"), null, null, (string type) => {
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}
	}
}
