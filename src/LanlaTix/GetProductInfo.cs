/*
 * Checks product info for this product and platform and records the version state. Every 200 reply
 * first stores an encrypted "0" under the PlayerPrefs key "ttup", while a 412 with code 2 stores
 * an encrypted "1.0.9" there instead. Code 0 reports success, code 1 offers an optional update,
 * and 412 code 2 forces one through the app store. Other codes, other 412 replies and failed calls
 * call RetryCall, while no internet reports failure with false.
 */
namespace LanlaTix
{
	using TALNETRO;
	using UnityEngine;

	public class GetProductInfo : NetworkRequest
	{
		public GetProductInfo(REST restType, string url, bool needToken = true) : base(restType, url, needToken)
		{
		}

		protected override void Initialize()
		{
			AddField("productName", "talnetro-games-36");
			AddField("platform", Constants.PLATFORM);
		}

		protected override void ResponseStatus200()
		{
			// Written before the response code is checked, so it runs on every 200 reply,
			// including those that end in a retry.
			string state = Encryption.Encrypt("GAME_KEY_PLACEHOLDER", "APPLICATION_KEY_PLACEHOLDER", "0");
			PlayerPrefs.SetString("ttup", state);

			if (_responseCode == 0)
			{
				if (OnCallSucceed != null)
				{
					OnCallSucceed.Invoke(_restType, _responseData);
				}
			}
			else if (_responseCode == 1)
			{
				// The first button continues with success. The second resets all data with true
				// and opens the app store without invoking either callback.
				ForegroundManager.Instance.OpenPopupSpecial(POPUP.VERSION_AVAILABLE, Constants.GetSpecialInfo("version_available"), null, null, (data) =>
				{
					if (OnCallSucceed != null)
					{
						OnCallSucceed.Invoke(_restType, _responseData);
					}
				},
				(data) =>
				{
					NetworkCommunication.Instance.ResetAllData(true);
					TALNETRO.OpenAppStore.Open("YOUR_APP_STORE_ID", "YOUR_PACKAGE_NAME");
				});
			}
			else
			{
				RetryCall();
			}
		}

		protected override void ResponseStatus412()
		{
			if(_responseCode == 2)
			{
				PlatformDebugConsole.Print("ResponseStatus412 Setting to 1.0.9", false);
				string VERSION_STATE = Encryption.Encrypt("GAME_KEY_PLACEHOLDER", "APPLICATION_KEY_PLACEHOLDER", "1.0.9");
				PlayerPrefs.SetString("ttup", VERSION_STATE);

				// The popup's only handler resets data only when the main scene is current, then
				// opens the app store in both cases; no callback is invoked.
				ForegroundManager.Instance.OpenPopupSpecial(POPUP.VERSION_NEED, Constants.GetSpecialInfo("version_need"), null, null, (data) =>
				{
					if ((ExclusiveConstants.SINGLE_GAME_PLATFORM == true && PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
						|| (ExclusiveConstants.SINGLE_GAME_PLATFORM == false && SceneManager.Instance.currentScene == SCENE.MAIN))
					{
						NetworkCommunication.Instance.ResetAllData(true);
					}

					TALNETRO.OpenAppStore.Open("YOUR_APP_STORE_ID", "YOUR_PACKAGE_NAME");
				});
			}
			else
			{
				RetryCall();
			}
		}

		protected override void ResponseStatusFailed()
		{
			RetryCall();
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
