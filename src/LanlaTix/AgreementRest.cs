/*
 * Sends the user's acceptance of the terms, with an optional birth date, for the current access
 * token. On a zero code it saves the acceptance, runs the first-time tutorial check on the manager
 * that fits the platform mode, logs the age to analytics and calls OnCallSucceed. A nonzero HTTP
 * 200 code, any 412 and a failed request delete the stored user ID and access token and report
 * OnCallFailed with false, so the user must sign in again. No connection is left to the base
 * handling.
 */
using UnityEngine;
using System.Collections.Generic;
using TALNETRO;
using UnityEngine.Analytics;

namespace LanlaTix
{
    public class AgreementRest : NetworkRequest
    {
		/// <summary>
		/// Sent as birthDate unless it is empty; the text before the first '-' is parsed as the
		/// birth year for analytics, e.g. 1990-05-01 gives 1990.
		/// </summary>
		private string _birthday;
		//============================================================
		//call back reference kept inherited from class for each rest api
		//============================================================

		public AgreementRest(REST restType, string url, string birthday, bool needToken = true)
			: base(restType, url, needToken)
		{
			//Constructor for original use with boolean param
			this._birthday = birthday;
		}

		override protected void Initialize()
		{
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken)) {
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			// Compared with string.Empty, so only an exact empty string leaves the field out.
			if (this._birthday != string.Empty) {
				AddField("birthDate", this._birthday);
			}
			AddField("termsFlag", "1");
		}

		override protected void ResponseStatus200()
		{
			if (this._responseCode == 0) {
				// Stored as 1 in PlayerPrefs so the acceptance survives restarts.
				PlayerPrefs.SetInt("BigTimePlayerHasAgreedToTerms", 1);
				Constants.IS_SEND_CACHE_DATA = false;

				// Single-platform builds run the tutorial check through PlatformPanelManager,
				// others through SceneManager.
				if (ExclusiveConstants.SINGLE_GAME_PLATFORM) {
					PlatformPanelManager.Instance.CheckFirstTimeTutorial ();
				} else {
					SceneManager.Instance.CheckFirstTimeTutorial ();
				}
				// for analytics tracking of age for Facebook datediff against birthyear
				int age = 0;
				string[] dateParts = this._birthday.Split ('-');
				string year = dateParts.First ();
				int birthYear;
				// Age is the plain difference of the years, so month and day are ignored. Before
				// the birthday this gives one year more than the true age. If the year does not
				// parse, age stays 0 and is still logged.
				int presentYear = System.DateTime.Now.Year;
				if (int.TryParse (year, out birthYear)) {
					age = presentYear - birthYear;
				}

				Analytics.CustomEvent("Verify Age",
					new System.Collections.Generic.Dictionary<string, object >
				{
					{ "Age", age}
				});

				if (this.OnCallSucceed != null)
					this.OnCallSucceed(this._restType, this._responseData);
			} else {
				// error
				NetworkID.DeleteID("SelleLinUserID");
				NetworkID.DeleteID("SelleLinUserAccessToken");
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}
		}

		override protected void ResponseStatus412()
		{
			// Codes 1 and 2 share the birthday popup. Code 4 also clears the login and reopens the
			// login choice panel. Any other code shows the generic problem popup. In every branch
			// OnCallFailed waits for the popup callback.
			switch (this._responseCode) {
            // missing field or incorrect field
			case 1:
				BirthdayFailed ();
				break;
            // invalid birth format
			case 2:
				BirthdayFailed ();
				break;
			// invalid birth date
			case 4:
				string error = SmartLocalization.LanguageManager.Instance.GetTextValue("TALNETRO.Text.AgeLimit");
				ForegroundManager.Instance.OpenPopup1Btn(POPUP.SIMPLE_DIALOG, error, "Info", "Ok", (string a) => {
                    NetworkID.DeleteID("SelleLinUserID");
                    NetworkID.DeleteID("SelleLinUserAccessToken");
					PanelManager.Instance.OpenPanel(PANEL.LOGIN_CHOICE);
					if (this.OnCallFailed != null)
						this.OnCallFailed(this._restType, false);
				}, TextAnchor.UpperCenter);
				break;
			default:
				ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"), null, null, (string a) => {
					NetworkID.DeleteID("SelleLinUserID");
					NetworkID.DeleteID("SelleLinUserAccessToken");
					if (this.OnCallFailed != null)
						this.OnCallFailed(this._restType, false);
				}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
				break;
			}
		}

		override protected void ResponseStatusFailed()
		{
			// A failed request reuses the birthday popup, so it clears the login the same way a
			// bad birth date does.
			BirthdayFailed ();
		}

		override protected void ResponseStatusNoInternet()
		{
			base.ResponseStatusNoInternet ();
		}

		/// <summary>
		/// Shared failure path: the stored login is deleted only when the popup callback runs, and
		/// then OnCallFailed gets false.
		/// </summary>
		private void BirthdayFailed()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("birthday_failed"), null, null, (string a) => {
				NetworkID.DeleteID("SelleLinUserID");
				NetworkID.DeleteID("SelleLinUserAccessToken");
				if (this.OnCallFailed != null)
					this.OnCallFailed(this._restType, false);
			}, null, TextAnchor.UpperCenter, BUTTON_NUM.NONE);
		}
    }
}
