/*
 * Tells the server the tutorial was viewed, sending only the access token. On response code 0 it
 * sets PlayerProfile.IsTutorialViewed and then reports success. Non-zero codes and 412 replies
 * call RetryCall, while failed or no-internet replies report failure with false and leave the flag
 * unchanged.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class TutorialSaw : NetworkRequest
	{
		public TutorialSaw(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{
		}

		protected override void Initialize()
		{
			if(string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
		}

		protected override void ResponseStatus200()
		{
			if (_responseCode == 0)
			{
				// Set before OnCallSucceed, so success handlers already see the updated flag.
				PlayerProfile.IsTutorialViewed = true;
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
