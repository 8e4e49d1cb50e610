/*
 * Registers this device for push notifications by sending the platform, unique device id, access
 * token and stored notification string. Code 0 reports success. A non-zero code or a 412 calls
 * RetryCall, and failed or no-internet replies report failure with false.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class SubmitPushNotification : NetworkRequest
	{
		public SubmitPushNotification(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{
		}

		protected override void Initialize()
		{
			AddField("platform", Constants.PLATFORM);
			// GetUniqueIdentifier is called again for the log line below, so the logged id comes
			// from a separate call.
			AddField("deviceId", NetworkCommunication.Instance.GetUniqueIdentifier());

			if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			AddField("notificationToken", PlayerProfile.notificationString);

			// Both values are written to the Unity log every time the request is built.
			UnityEngine.Debug.Log("deviceId = " + NetworkCommunication.Instance.GetUniqueIdentifier());
			UnityEngine.Debug.Log("notificationToken" + PlayerProfile.notificationString);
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
