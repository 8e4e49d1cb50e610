/*
 * Asks for the average ticket count of the current pot, stores it rounded in
 * Pots.Instance.AvgTicket, then passes the raw response text to OnCallSucceed.
 */
using UnityEngine;
using TALNETRO;

namespace LanlaTix
{
	public class GetAvgTickets : NetworkRequest
	{
		public GetAvgTickets(REST restType, string url, bool needToken = true) 
            : base (restType, url, needToken)
		{

		}

		override protected void Initialize()
		{
			// A null or empty pot ID is sent as void-pot, so potName always has a value.
			if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty) {
				AddField ("potName", "void-pot");
			} else {
				AddField ("potName", Pots.Instance.CurrentPot.PotId);
			}
		}

		override protected void ResponseStatus200()
		{
			if (this._responseCode == 0) {
				// The body is parsed as a float and rounded to an int, e.g. 12.6 gives 13, while
				// 12.5 gives 12 because halves round to even.
				long num = Mathf.RoundToInt(float.Parse(this._responseData));
				Pots.Instance.AvgTicket = num;
				if (this.OnCallSucceed != null)
					this.OnCallSucceed (this._restType, this._responseData);
			} else {
				// Nonzero codes and a 412 resend at once, with no popup.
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
				this.OnCallFailed(this._restType, false);
		}

		override protected void ResponseStatusNoInternet()
		{
			if (this.OnCallFailed != null)
				this.OnCallFailed (this._restType, false);
		}
	}
}
