/*
 * Sends a single "action" field holding the issue string, with no token added here. Code 0 reports
 * success. A non-zero code or a 412 triggers RetryCall, while a failed call or no internet reports
 * failure with false without retrying.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class RestBackup : NetworkRequest
	{
		private string _issue;

		public RestBackup(REST restType, string url, string issue, bool needToken = true) : base(restType, url, needToken)
		{
			_issue = issue;
		}

		protected override void Initialize()
		{
			AddField("action", _issue);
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
				RetryCall();
			}
		}

		protected override void ResponseStatus412()
		{
			RetryCall();
		}

		protected override void ResponseStatusFailed()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, false);
			}
		}

		protected override void ResponseStatusNoInternet()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, false);
			}
		}
	}
}
