/*
 * Sends the user's access token and a name string as a pending-referral request, then reports the
 * result through the base class's OnCallSucceed and OnCallFailed callbacks. A 200 reply with
 * response code 0 shows a two-button thank-you popup. Both buttons report success, and the second
 * also takes the user to the invite-status panel in the main scene. Any other code, a 412 or a
 * failed call goes through FailedRequest. It shows a generic error popup and reports failure with
 * false after the popup closes.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class AddPendingRef : NetworkRequest
	{
		private string _nameAndLastNames;

		public AddPendingRef(REST restType, string url, string nameAndLastNames, bool needToken = true) : base(restType, url, needToken)
		{
			_nameAndLastNames = nameAndLastNames;
		}

		protected override void Initialize()
		{
			// An empty token is only recorded. The field is still added below, so the request goes
			// out with whatever value the token holds.
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			AddField("nameLastNames", _nameAndLastNames);
		}

		protected override void ResponseStatus200()
		{
			if (_responseCode == 0)
			{
				string message = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Text.RefThanks");
				string popupButton2 = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Popup.Btn.CheckBalance");

				ForegroundManager.Instance.OpenPopup2Btn(POPUP.SIMPLE_DIALOG, message, "Info", "Ok", popupButton2, 
					(type) =>
				{
					if (OnCallSucceed != null)
					{
						OnCallSucceed.Invoke(_restType, _responseData);
					}
				},
				(type) =>
				{
					if (OnCallSucceed != null)
					{
						OnCallSucceed.Invoke(_restType, _responseData);
					}

					// Which scene manager is read depends on SINGLE_GAME_PLATFORM. Already in the
					// main scene, the panel is opened only if it is not the current one. Otherwise
					// the scene switch carries the invite-status panel as its target.
					if ((ExclusiveConstants.SINGLE_GAME_PLATFORM == true && PlatformPanelManager.Instance.currentScene == SCENE.MAIN)
						|| (ExclusiveConstants.SINGLE_GAME_PLATFORM == false && SceneManager.Instance.currentScene == SCENE.MAIN))
					{
						if (PanelManager.Instance.type != PANEL.INVITE_STATUS)
						{
							PanelManager.Instance.OpenPanel(PANEL.INVITE_STATUS);
						}
					}
					else
					{
						if (ExclusiveConstants.SINGLE_GAME_PLATFORM)
						{
							PlatformPanelManager.Instance.SwitchScene(SCENE.MAIN, PANEL.INVITE_STATUS);
						}
						else
						{
							SceneManager.Instance.SwitchScene(SCENE.MAIN, PANEL.INVITE_STATUS);
						}
					}
				}, UnityEngine.TextAnchor.UpperCenter
				);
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

		/// <summary>
		/// Defers entirely to the base handler, so this class adds no popup or callback when there
		/// is no internet.
		/// </summary>
		protected override void ResponseStatusNoInternet()
		{
			base.ResponseStatusNoInternet();
		}

		private void FailedRequest()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, (type) =>
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			});
		}
	}
}
