/*
 * Requests a ticket transfer of the given amount in the current pot, signed with an MD5 key.
 * Success needs a 200 reply with code 0. Other codes, 412 replies and failed calls show a generic
 * problem popup, and no internet shows its own popup. Both report failure with false when the
 * popup closes.
 */
namespace LanlaTix
{
	using TALNETRO;

	public class TransferTicket : NetworkRequest
	{
		private string _amount;
		private string _md5Salt;

		public TransferTicket(REST restType, string url, string md5Salt, string amount, bool needToken = true) : base(restType, url, needToken)
		{
			_md5Salt = md5Salt;
			_amount = amount;
		}

		protected override void Initialize()
		{
			if (string.IsNullOrEmpty(NetworkID.UserAccessToken))
			{
				NetworkID.RecordAnyIncorrectEmptyKey();
			}
			AddField("token", NetworkID.UserAccessToken);
			AddField("amount", _amount);
			// The key joins user id, salt, product name, app id and amount with no separator, in
			// that order, then lowercases the hash string. The amount is hashed as the exact
			// string sent in the amount field.
			string key = MD5Core.GetHashString(NetworkID.UserID + _md5Salt + "talnetro-games-36" + NetworkID.AppID + _amount).ToLower();
			AddField("key", key);
			AddField("productName", "talnetro-games-36");
			AddField("platform", Constants.PLATFORM);

			// An unset pot id is sent as "void-pot", matching the referral request.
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
				Failed();
			}
		}

		protected override void ResponseStatus412()
		{
			Failed();
		}

		protected override void ResponseStatusFailed()
		{
			Failed();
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

		private void Failed()
		{
			ForegroundManager.Instance.OpenPopupSimple(POPUP.SIMPLE_DIALOG, Constants.GetSimpleInfo("err_problem"), null, null, (data) =>
			{
				if (OnCallFailed != null)
				{
					OnCallFailed.Invoke(_restType, false);
				}
			});
		}
	}
}
