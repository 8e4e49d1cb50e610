/*
 * Submits a referral or bonus code together with the access token, device OS and current pot id,
 * and maps each server reply to a REF_CODE_ERROR case. A code whose last character is '!' is sent
 * as a bonus event; any other code is sent as a referral event. Success is reported only for a 200
 * reply with response code 0. Every other outcome goes through RefCodeFailed. When _fbid is
 * non-empty, it reports failure with no popup. Otherwise it shows one popup per error kind and
 * reports failure once that popup closes.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class EnterReferralCode : NetworkRequest
	{
		private string _fbid;
		private string _refCode;

		public EnterReferralCode(REST restType, string url, string refCode, string fbid, bool needToken = true) : base(restType, url, needToken)
		{
			_fbid = fbid;
			_refCode = refCode;
		}

		protected override void Initialize()
		{
			bool isBonusCode = false;
			if (_refCode != null && _refCode != string.Empty)
			{
				// LastIndexOf('!') equals Length - 1 only when the final character is '!'. For
				// "ABC!" it gives 3 == 3, so true; for "A!BC" it gives 1 against 3, so false. A
				// code of just "!" also counts as a bonus code.
				isBonusCode = _refCode.LastIndexOf('!') == (_refCode.Length - 1);
			}

			// fbid is sent only when non-empty, while refCode below is added even when it is null
			// or empty.
			if (!string.IsNullOrEmpty(_fbid))
			{
				AddField("fbid", _fbid);
			}

			AddField("refCode", _refCode);
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			AddField("productName", "talnetro-games-36");

			if (isBonusCode)
			{
				AddField("eventName", "user_bonus");
				AddField("gameName", "Bonus");
			}
			else
			{
				AddField("eventName", "user_referral");
				AddField("gameName", "Referral");
			}

			AddField("deviceName", Constants.OS);

			// A null or empty pot id is sent as the literal "void-pot", so the potName field
			// always carries a value.
			if (Pots.Instance.CurrentPot.PotId == null || Pots.Instance.CurrentPot.PotId == string.Empty)
			{
				AddField("potName", "void-pot");
			}
			else
			{
				AddField("potName", Pots.Instance.CurrentPot.PotId);
			}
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
				RefCodeFailed(REF_CODE_ERROR.WRONG);
			}
		}

		protected override void ResponseStatus412()
		{
			// Codes 2 and 4 both map to ALREADY_USED and 3 maps to REFER_HIMSELF. Any other 412
			// code, including 0, is treated as BLANK.
			switch (_responseCode)
			{
				case 2:
					RefCodeFailed(REF_CODE_ERROR.ALREADY_USED);
					break;
				case 3:
					RefCodeFailed(REF_CODE_ERROR.REFER_HIMSELF);
					break;
				case 4:
					RefCodeFailed(REF_CODE_ERROR.ALREADY_USED);
					break;
				default:
					RefCodeFailed(REF_CODE_ERROR.BLANK);
					break;
			}
		}

		protected override void ResponseStatusFailed()
		{
			RefCodeFailed(REF_CODE_ERROR.ERROR);
		}

		protected override void ResponseStatusNoInternet()
		{
			RefCodeFailed(REF_CODE_ERROR.CONNECTION_ERROR);
		}

		/// <summary>
		/// A non-empty _fbid skips every popup and reports failure at once, so the error kind is
		/// never shown on that path.
		/// </summary>
		private void RefCodeFailed(REF_CODE_ERROR code)
		{
			if (!string.IsNullOrEmpty(_fbid))
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			}
			else
			{
				switch (code)
				{
					case REF_CODE_ERROR.BLANK:
						ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("ref_blank_code"), null, null, (type) =>
						{
							if (OnCallFailed != null)
							{
								OnCallFailed.Invoke(_restType, false);
							}
						});
						break;
					case REF_CODE_ERROR.ALREADY_USED:
						ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("ref_already_used"), null, null, (type) =>
						{
							if (OnCallFailed != null)
							{
								OnCallFailed.Invoke(_restType, false);
							}
						});
						break;
					// Connection errors are the only case that reports failure with true as the
					// second argument. They also use the special no-internet popup instead of a
					// simple dialog.
					case REF_CODE_ERROR.CONNECTION_ERROR:
						ForegroundManager.Instance.OpenPopupSpecial(POPUP.NO_INTERNET, Constants.GetSpecialInfo("no_internet"), null, null, (type) =>
						{
							if (OnCallFailed != null)
							{
								OnCallFailed.Invoke(_restType, true);
							}
						});
						break;
					case REF_CODE_ERROR.REFER_HIMSELF:
						ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("ref_self"), null, null, (type) =>
						{
							if (OnCallFailed != null)
							{
								OnCallFailed.Invoke(_restType, false);
							}
						});
						break;
					case REF_CODE_ERROR.WRONG:
						ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("ref_invalid_code"), null, null, (type) =>
						{
							if (OnCallFailed != null)
							{
								OnCallFailed.Invoke(_restType, false);
							}
						});
						break;
					// Reached by ERROR, which comes from ResponseStatusFailed, and by any other
					// value.
					default:
						ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_request"), null, null, (type) =>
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
}
