/*
 * Fetches the referral-earned lists for the access-token holder and passes the raw response to
 * OnCallSucceed on a 200 reply with code 0. Non-zero codes, 412 replies and failed calls share
 * FailedRequest, which shows a generic request-error popup. Failure is reported with false only
 * after that popup is dismissed, and no-internet falls to the base class.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class GetRefEarnedLists : NetworkRequest
	{
		public GetRefEarnedLists(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{
		}

		protected override void Initialize()
		{
			// The empty token is recorded but the request continues and the field is added
			// regardless.
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
		}

		protected override void ResponseStatus200()
		{
			if (_responseCode == 0)
			{
				if (OnCallSucceed != null)
				{
					OnCallSucceed.Invoke(_restType, _responseData);
				}
			}
			else
			{
				FailedRequest();
			}
		}

		protected override void ResponseStatus412()
		{
			FailedRequest();
		}

		protected override void ResponseStatusFailed()
		{
			FailedRequest();
		}

		protected override void ResponseStatusNoInternet()
		{
			base.ResponseStatusNoInternet();
		}

		private void FailedRequest()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, (data) =>
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			});
		}
	}
}
