/*
 * Links the signed-in account to Facebook by sending the email, access token, and the current
 * Facebook SDK user id and token string. Code 0 reports success. A 412 with code 1 hands off to
 * FacebookManager.FBTokenExpiration(true) and invokes no callback here. Other failures go through
 * FailedRequest, which picks its popup from the response code. No-internet uses the base handler.
 */
namespace LanlaTix
{
	using TALNETRO;
	using Facebook.Unity;

	public class SwitchToFacebook : NetworkRequest
	{
		private string _email;

		public SwitchToFacebook(REST restType, string url, string email, bool needToken = true) : base(restType, url, needToken)
		{
			_email = email;
		}

		protected override void Initialize()
		{
			AddField("email", _email);
			if(string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			// Both fields read AccessToken.CurrentAccessToken directly, so a Facebook login must
			// have set it before this request is built.
			AddField("facebookId", AccessToken.CurrentAccessToken.UserId);
			AddField("fbUserAccessToken", AccessToken.CurrentAccessToken.TokenString);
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
			if (_responseCode == 1)
			{
				FacebookManager.Instance.FBTokenExpiration(true);
			}
			else
			{
				FailedRequest();
			}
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
			// Code 7 gets the already-existed message. Every other code, including whatever is
			// left after a failed call, gets a generic problem message. Both paths report failure
			// with false on close.
			switch (_responseCode)
			{
				case 7:
					ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_facebook_already_existed"), null, null, (data) =>
					{
						if (OnCallFailed != null)
						{
							OnCallFailed.Invoke(_restType, false);
						}
					});
					break;
				default:
					ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"), null, null, (data) =>
					{
						if (OnCallFailed != null)
						{
							OnCallFailed.Invoke(_restType, false);
						}
					});
					break;
			}
		}
	}
}
