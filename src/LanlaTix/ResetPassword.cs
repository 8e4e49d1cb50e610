/*
 * Asks the server to send a password reset to the given email; no token field is added. Every
 * outcome shows a popup and fires its callback only when the popup closes. Code 0 reports success,
 * and a 412 with code 6 gets its own message. No internet gets the no-internet popup, and
 * everything else gets the cannot-find-email message through FailedRequest. All failures report
 * false.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class ResetPassword : NetworkRequest
	{
		private string _resetEmail;

		public ResetPassword(REST restType, string url, string resetEmail, bool needToken = true) : base(restType, url, needToken)
		{
			_resetEmail = resetEmail;
		}

		protected override void Initialize()
		{
			AddField("email", _resetEmail);
		}

		protected override void ResponseStatus200()
		{
			if (_responseCode == 0)
			{
				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("success_reset_pass"), null, null, (type) =>
				{
					if (OnCallSucceed != null)
					{
						OnCallSucceed.Invoke(_restType, _responseData);
					}
				});
			}
			else
			{
				FailedRequest();
			}
		}

		protected override void ResponseStatus412()
		{
			// Code 6 shows the message keyed err_email_used_by_facebook; every other 412 code
			// falls to FailedRequest.
			if (_responseCode == 6)
			{
				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_email_used_by_facebook"), null, null, (type) =>
				{
					if (OnCallFailed != null)
					{
						OnCallFailed.Invoke(_restType, false);
					}
				});
			}
			else
			{
				FailedRequest();
			}
		}

		/// <summary>
		/// A failed call shows the same cannot-find-email message as a bad response code, not a
		/// network error.
		/// </summary>
		protected override void ResponseStatusFailed()
		{
			FailedRequest();
		}

		protected override void ResponseStatusNoInternet()
		{
			ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, (type) =>
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			});
		}

		private void FailedRequest()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_cant_find_email"), null, null, (type) =>
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			});
		}
	}
}
