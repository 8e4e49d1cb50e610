/*
 * Requests the active pot with no form fields. Response code 0 passes the data to OnCallSucceed,
 * code 3 shows a no-pot popup, and any other 200 code sets Constants.IS_POT_LOADED directly. 412,
 * failed and no-internet replies all report failure with true as the second argument.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class GetActivePot : NetworkRequest
	{
		public GetActivePot(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{
		}

		protected override void Initialize()
		{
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
			else if (_responseCode == 3)
			{
				// For code 3 the loaded flag is set only after the user closes the popup, and
				// neither callback is invoked on this path.
				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_no_pot"), null, null, (type) =>
				{
					Constants.IS_POT_LOADED = true;
				});
			}
			else
			{
				Constants.IS_POT_LOADED = true;
			}
		}

		protected override void ResponseStatus412()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, true);
			}
		}

		protected override void ResponseStatusFailed()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, true);
			}
		}

		protected override void ResponseStatusNoInternet()
		{
			if (OnCallFailed != null)
			{
				OnCallFailed.Invoke(_restType, true);
			}
		}
	}
}
